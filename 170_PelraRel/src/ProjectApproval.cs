/*
 * Turns meter-installation applications into workflow work orders and keeps the application, event
 * and meter tables in step with those orders, building every SQL statement as text. createCaseNo
 * stamps an acceptance number on a record. CaseHandOver creates a workflow case and writes the
 * event, status and history rows through one transaction, then applies node, field and time-limit
 * configuration. LaunchPartAudit and LaunchBackWork read an event's configuration and the
 * applicant row, pass them to FlowMethod.WorkFlowCreateEx, and then mark the selected meter rows.
 * The other methods list or delete accepted applications that have no work order yet, and read the
 * start node and field set of a business type. Results go back through out parameters errMsg and
 * statusCode, with "0000" or an empty code on success.
 */
using CityWorkFlow.Module;
/*
项目功能描述：工程审批
时间：2018-05-02
作用：工程审批业务
*/
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
using static CityWorkFlow.Module.WorkFlowSupport;

namespace PelraRel
{
    /// <summary>
    /// 事件上报、工单处理
    /// </summary>
    public class ProjectApproval
    {
        #region 产生受理编号

        /// <summary>
        /// 受理编号
        /// 根据当前的年、月、序列号创建。年：4位。月：2位，不足补0；序列号：5位，不足补0
        ///11位
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">表中该记录的ID</param>
        /// <param name="statusCode">处理状态</param>
        /// <param name="errMsg">返回状态</param>
        /// <returns></returns>
        public string createCaseNo(string tableName, int id, out string statusCode, out string errMsg)
        {
            // On success statusCode stays empty here, while most other methods in this class
            // report success as "0000".
            statusCode = "";
            errMsg = "";
            string acceptNo = "";
            DateTime dt = DateTime.Now;
            int year = dt.Year;
            int month = dt.Month;
            int day = dt.Day;
            int hour = dt.Hour;
            int second = dt.Second;

            // Four-digit year, two-digit month, then the ID padded to five digits. For example,
            // May 2018 and id 42 give "2018" + "05" + "00042" = "20180500042", 11 characters.
            // PadLeft never truncates, so an id above 99999 makes the number longer than 11.
            acceptNo = year.ToString() + String.Format("{0:D2}", month) + id.ToString().PadLeft(5, '0');
            // The table name is bracketed by QuoteName. The number and the id are built from
            // integers, so they need no quoting.
            string updateStr = String.Format("update {0} set 受理编号='{1}' where ID = {2} ", QuoteName(tableName), acceptNo, id);
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(updateStr, ref errMsg);
            // A result of zero or less means no row with that ID was updated, so the number is
            // dropped and the error branch below runs.
            acceptNo = result > 0 ? acceptNo : "";
            if (string.IsNullOrWhiteSpace(acceptNo))
            {
                errMsg = "受理编号没有插入成功";
                statusCode = "1001";
                return string.Empty;
            }
            return acceptNo;
        }
        #endregion

        #region 发起工单-流程案例移交
        /// <summary>
        /// 部分装表发起工单-流程案例移交
        /// </summary>
        /// <param name="caseInfo">工单相关信息</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="statusCode">错误编码</param>
        /// <returns>工单流水号</returns>
        public string CaseHandOver(FlowInfoPostParam caseInfo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string CaseNo = string.Empty;
            // The command and the transaction share this connection. The event update and the
            // status and history inserts go through cmd, so they commit or roll back together.
            using (var conn = DatabaseHelper.Instance.DefaultConnection)
            {
                conn.Open();

                var cmd = conn.CreateCommand();
                var tran = conn.BeginTransaction();
                cmd.Transaction = tran;

                // An empty path means the flow has no interface file, and both the BeforeCreate
                // and AfterCreate hooks are skipped.
                string fileFullName = FlowMethod.GetInterfaceDocByFlowName(caseInfo.caseInfo.FlowName);

                //解析接口文件中的实现单元，进行新的案例之前的处理
                if (!string.IsNullOrWhiteSpace(fileFullName))
                {
                    // This runs before any SQL is executed. If it fails, its own errMsg is
                    // replaced by the fixed message below.
                    bool flag = Interface.BeforeCreate(fileFullName, caseInfo, out errMsg);
                    if (!flag)
                    {
                        statusCode = "3001";
                        errMsg = "EX1003：流程处理接口调用失败";
                        return "";
                    }
                }
                try 
                { 
                    string FlowName = caseInfo.caseInfo.FlowName;
                    int FlowID = WorkFlowSupport.GetFlowIDByName(FlowName);
                    // A flow ID below 1 means the name did not resolve to a flow. Nothing has been
                    // executed on cmd at this point.
                    if (FlowID < 1)
                    {
                        errMsg = "错误的流程信息";
                        statusCode = "1001";
                        return "";
                    }
                    long FirstActiveID = WorkFlowSupport.GetFirstActiveIDByFlowID(FlowID);
                    // Only an exactly empty string falls back to the user ID. A null Undertakeman
                    // is passed on unchanged.
                    string Undertakeman = caseInfo.caseInfo.Undertakeman == ""? caseInfo.caseInfo.UserID.ToString() : caseInfo.caseInfo.Undertakeman;
                    int userid = 0;
                    // If UserID's text is not an integer, userid stays 0.
                    int.TryParse(caseInfo.caseInfo.UserID.ToString(), out userid);
                    // Creates the workflow case and yields its case number. The call is given
                    // neither cmd nor tran.
                    CaseNo = WorkFlowSupport.WFCreateNewCase(FlowName, userid, Undertakeman, caseInfo.caseInfo.EventName, caseInfo.caseInfo.Opinion);

                    string updateSql = "UPDATE {0} set 事件状态 = '处理中',更新状态='{1}',更新时间='{2}',工单编号='{3}' where 事件编号='{4}' ";
                    // Sets the event row, matched by event code, to 处理中, records the opinion as
                    // its update status and links it to the new case number. DateTime.Now is
                    // formatted with the current culture.
                    updateSql = string.Format(updateSql, QuoteName(caseInfo.caseInfo.EventMainTable), Quote(caseInfo.caseInfo.Opinion), DateTime.Now, Quote(CaseNo), Quote(caseInfo.caseInfo.EventCode));
                    
                    cmd.CommandText = updateSql;
                    cmd.ExecuteNonQuery();
                    // The trimmed number is stored back into caseInfo, so the following inserts
                    // and AfterCreate use it. The method itself returns CaseNo as WFCreateNewCase
                    // produced it.
                    caseInfo.caseInfo.CaseNo = CaseNo.Trim();

                    // Adds the case's status row with 是否结束 = 0. Select @@IDENTITY makes
                    // ExecuteScalar return the new row's identity.
                    string strsql = "INSERT INTO [工单流程状态表] (事件编号,工单编号,事件名称,流程名称,开始时间,是否结束) VALUES ('{0}','{1}','{2}','{3}','{4}',{5});Select @@IDENTITY;";
                    cmd.CommandText = string.Format(strsql, Quote(caseInfo.caseInfo.EventCode), Quote(caseInfo.caseInfo.CaseNo), Quote(caseInfo.caseInfo.EventName), Quote(caseInfo.caseInfo.FlowName), DateTime.Now, 0);
                    int rows = Convert.ToInt32(cmd.ExecuteScalar());

                    // Sets the event row's status, update status and update time again, without
                    // touching the 工单编号 written above.
                    cmd.CommandText = string.Format("UPDATE {0} set 事件状态 = '处理中',更新状态='{1}',更新时间='{2}' where 事件编号='{3}'", QuoteName(caseInfo.caseInfo.EventMainTable), Quote(caseInfo.caseInfo.Opinion), DateTime.Now, Quote(caseInfo.caseInfo.EventCode));
                    cmd.ExecuteNonQuery();

                    // Placeholder {3} is the hand-over direction and is written unquoted as a
                    // number; 1 is passed in both branches below.
                    string historySql = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) VALUES ('{0}','{1}','{2}',{3},'{4}','{5}','{6}','{7}','{8}','{9}','{10}')";
                    FlowNodeMeta nodeData = caseInfo.flowNodeMeta;
                    string userXM = "";
                    string userBM = "";
                    // This call also overwrites errMsg and statusCode, resetting statusCode to
                    // "0000".
                    Dictionary<string, string> user = getUserInfo(Convert.ToInt32(caseInfo.caseInfo.UserID), out errMsg, out statusCode);
                    // The dictionary maps name to department, and the loop keeps the last pair. An
                    // empty result leaves both name and department as "".
                    foreach (KeyValuePair<string, string> pair in user)
                    {
                        userXM = pair.Key;
                        userBM = pair.Value;
                    }
                    //处理节点信息
                    if (nodeData != null)
                    {
                        // The three keys 图片, 录音 and 附件 are read by indexer. A missing key throws,
                        // which sends control to the catch block and the rollback.
                        Dictionary<string, string> dicAttachment = FlowConfigOper.GetAttachmentsFromSchema(caseInfo);
                        cmd.CommandText = String.Format(historySql, Quote(caseInfo.caseInfo.CaseNo), Quote(caseInfo.caseInfo.FlowName), Quote(caseInfo.caseInfo.NodeName),
                            1, Quote(userXM), Quote(userBM), DateTime.Now, Quote(dicAttachment["图片"]), Quote(dicAttachment["录音"]), Quote(caseInfo.caseInfo.Opinion), Quote(dicAttachment["附件"]));
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // Without node metadata, the picture, recording and attachment columns are
                        // written as empty strings.
                        cmd.CommandText = String.Format(historySql, Quote(caseInfo.caseInfo.CaseNo), Quote(caseInfo.caseInfo.FlowName), Quote(caseInfo.caseInfo.NodeName),
                            1, Quote(userXM), Quote(userBM), DateTime.Now, "", "", Quote(caseInfo.caseInfo.Opinion), "");
                        cmd.ExecuteNonQuery();
                    }
                    // The commit is reached only after the event update, the status insert and the
                    // history insert have all succeeded.
                    tran.Commit();

                    if (!string.IsNullOrWhiteSpace(fileFullName))
                    {
                        // AfterCreate runs after the commit, and its outcome is not checked.
                        Interface.AfterCreate(fileFullName, caseInfo); 
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the try block returns an empty case number with code 1002,
                    // after rolling back the uncommitted writes.
                    errMsg = ex.Message;
                    statusCode = "1002";
                    tran.Rollback();
                    conn.Dispose();
                    return "";
                }
            }

                #region 获得文本域表名
                // From here on, queries run through DatabaseHelper directly, outside the committed
                // transaction. A failure below returns "" even though the case and its rows are
                // already saved. An empty flow name or node name leaves that filter out.
                string sql = "select * from 工单流程节点配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(caseInfo.caseInfo.FlowName))
            {
                sql += string.Format(" and 流程名称 = '{0}'", Quote(caseInfo.caseInfo.FlowName));
            }

            if (!string.IsNullOrWhiteSpace(caseInfo.caseInfo.NodeName))
            {
                sql += string.Format(" and 节点名称 = '{0}'", Quote(caseInfo.caseInfo.NodeName));
            }

            List<FlowInfoConfig> lstFlows = new List<FlowInfoConfig>();
            // errMsg from this query replaces any earlier message.
            DataTable flowConfigMation = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (flowConfigMation == null || flowConfigMation.Rows.Count == 0) //失败
            {
                statusCode = "1004";
                errMsg = "EX1004:流程信息未配置，无法查询到对应信息";
                return "";
            }
            string fileTableName = "";
            // Every matching node row becomes a FlowInfoConfig. fileTableName ends up holding the
            // last row's table, while the field lookup below uses the first row.
            foreach (DataRow row in flowConfigMation.Rows)
            {
                FlowInfoConfig configInfo = new FlowInfoConfig();
                configInfo.FlowName = row["流程名称"].ToString();
                configInfo.NodeName = row["节点名称"].ToString();
                configInfo.TableName = row["表名"].ToString();
                fileTableName = configInfo.TableName;
                configInfo.FieldGroup = row["字段集"].ToString();

                lstFlows.Add(configInfo);
            }
            #endregion

            #region 对表和字段进行匹配
            // The first configured row's table and field set decide which field definitions apply.
            DataTable infomation = ToolMethod.DTTableFieldConfigQuery(lstFlows[0].TableName, lstFlows[0].FieldGroup);
            if (infomation == null || infomation.Rows.Count == 0) //失败
            {
                statusCode = "1004";
                errMsg = "EX1004:流程信息已配置，但缺少对表字段的配置";
                return "";
            }
            List<FieldSchema> lstFieldSchemas = new List<FieldSchema>();
            foreach (DataRow row in infomation.Rows)
            {
                FieldSchema info = FlowConfigOper.GetFieldSchemaByDataRow(row, 0);
                lstFieldSchemas.Add(info);
            }
            #endregion

            #region 设置时间限制
            // The time limit is set from the case, the field schemas and the table name taken from
            // the last configuration row.
            FlowConfigOper.SetTimeLimitByCaseInfo(caseInfo, lstFieldSchemas, fileTableName);
            #endregion

            #region 更新移交的事件和关联案卷中的电子档案信息
            // Updates the handed-over event and the electronic-file records of related dossiers.
            // Its result is not checked before the case number is returned.
            FlowConfigOper.UpdateEventStatusWhenHandOverFlow(caseInfo);
            #endregion

            return CaseNo;
        }
        #endregion

        #region 发起工单-部分装表

        /// <summary>
        /// 发起工单-部分装表
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="undertakeMen">发起人</param>
        /// <param name="ids">部分安装用户ID</param>
        /// <param name="userId"></param>
        /// <param name="opinion"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public int LaunchPartAudit(string caseNo, string undertakeMen, string ids, string userId, string opinion, out string errMsg, out string statusCode)
        {
            string sql = "";
            statusCode = "";
            errMsg = "";

            //获理取事件的信息
            string eventSql = "select * from 工单事件配置表 where 事件名称 = '部分装表审核'";
            // The event must be configured under the fixed name 部分装表审核. A non-empty errMsg also
            // counts as failure.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(eventSql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "12001";
                errMsg = "部分装表审核事件未配置";
                return 0;
            }
            // If several configuration rows match, only the first is used.
            string bizCode = dt.Rows[0]["业务编码"].ToString();
            string bizType = dt.Rows[0]["业务类型"].ToString();
            string eventName = dt.Rows[0]["事件名称"].ToString();
            string tableName = dt.Rows[0]["事件主表"].ToString();
            int IsCreate = DBTool.ToInt(dt.Rows[0]["是否发起"]);
            EventInfoPostParam eventInfo = new EventInfoPostParam();
            eventInfo.BizCode = bizCode;
            eventInfo.TableName = tableName;
            eventInfo.EventName = eventName;

            //创建户表工程任务
            FlowInfoPostParam infoParam = new FlowInfoPostParam();
            // The caller's user ID text is converted with DBTool.ToInt.
            infoParam.caseInfo.UserID = DBTool.ToInt(userId) ;

            eventInfo.DataParam = infoParam;

            //获取用户岗位
            List<string> lstStations = FlowMethod.GetUserStations(userId, out statusCode, out errMsg);
            if (lstStations.Count <= 0)
            {
                return 0;
            }

            string station = lstStations[0];

            //创建案例
            string applySql = "select * from 户表报装申请 where 工单编号 = '{0}'";
            applySql = string.Format(applySql, Quote(caseNo));
            // Loads the installation application that owns the given work order. Only its first
            // row is used.
            DataTable extDt = DatabaseHelper.Instance.ExecuteDataTable(applySql, out errMsg);
            // Returning here leaves statusCode as GetUserStations set it.
            if(extDt == null || extDt.Rows.Count <1)
            {
                return 0;
            }
            // Copies application columns into the new case's values, some under new names: 联系人电话号码
            // becomes 申报人电话号码 and 申报人姓名 becomes 用户名称.
            infoParam.flowNodeMeta.Values.Add(new TableValue("户表工单编号", extDt.Rows[0]["工单编号"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("工程名称", extDt.Rows[0]["工程名称"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("工程地址", extDt.Rows[0]["工程地址"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("工程区域", extDt.Rows[0]["工程区域"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("申报人电话号码", extDt.Rows[0]["联系人电话号码"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("报装申请人姓名", extDt.Rows[0]["联系人姓名"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("申报业务类型", extDt.Rows[0]["申报业务类型"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("报装备注", extDt.Rows[0]["报装备注"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("用户名称",extDt.Rows[0]["申报人姓名"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("施工人员", extDt.Rows[0]["施工人员"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("施工队", extDt.Rows[0]["施工队"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("施工负责人", extDt.Rows[0]["施工负责人"].ToString()));
            // Declares each of the twelve value names above as a text field, in the same order.
            List<FieldSchema> lstFields = new List<FieldSchema>();
            lstFields.Add(new FieldSchema("户表工单编号", "文本"));
            lstFields.Add(new FieldSchema("工程名称", "文本"));
            lstFields.Add(new FieldSchema("工程地址", "文本"));
            lstFields.Add(new FieldSchema("工程区域", "文本"));
            lstFields.Add(new FieldSchema("申报人电话号码", "文本"));
            lstFields.Add(new FieldSchema("报装申请人姓名", "文本"));
            lstFields.Add(new FieldSchema("申报业务类型", "文本"));
            lstFields.Add(new FieldSchema("报装备注", "文本"));
            lstFields.Add(new FieldSchema("用户名称", "文本"));
            lstFields.Add(new FieldSchema("施工人员", "文本"));
            lstFields.Add(new FieldSchema("施工队", "文本"));
            lstFields.Add(new FieldSchema("施工负责人", "文本"));


            //通过事件名称查找流程名称
            sql = string.Format(@"SELECT * FROM [工单事件流程配置表] WHERE 1=1 and [事件名称]='{0}'", eventName);
            DataTable dtFlow = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // The event must also have a flow assigned. The first row's flow name is used.
            if (dtFlow == null || errMsg != "" || dtFlow.Rows.Count == 0)
            {
                statusCode = "31002";
                errMsg = "未配置工单事件流程配置表";
                return 0;
            }
            string FlowName = dtFlow.Rows[0]["流程名称"].ToString();

            //获取流程的第一个节点
            string NodeName = FlowMethod.GetFirstNodeNameByFlowName(FlowName, out statusCode, out errMsg);

            if (string.IsNullOrWhiteSpace(NodeName))
            {
                return 0;
            }
            infoParam.caseInfo.FlowName = FlowName;
            infoParam.caseInfo.NodeName = NodeName;
            infoParam.caseInfo.BizCode = eventInfo.BizCode;
            infoParam.caseInfo.EventName = eventInfo.EventName;
            infoParam.caseInfo.EventMainTable = eventInfo.TableName;
            infoParam.caseInfo.Undertakeman = undertakeMen;
            infoParam.caseInfo.Station = station;
            infoParam.caseInfo.IsCreate = IsCreate;
            infoParam.caseInfo.Opinion = opinion;
            int eventMainTableId = 0;
            // Returns a result below 1 on failure, and outputs the ID of the row it wrote in the
            // event main table.
            int rst = FlowMethod.WorkFlowCreateEx(out eventMainTableId, out errMsg, infoParam, eventInfo.TableName, lstFields);
            if (rst < 1)
            {
                // Deletes the event row by that ID, with the configured table name inserted
                // unbracketed. The delete's errMsg is then replaced by the fixed message.
                sql = string.Format("delete from {0} where ID = {1}", eventInfo.TableName, eventMainTableId);
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);

                statusCode = "51001";
                errMsg = "部分装表审核流程创建失败";
                return 0;
            }
            string nowtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // ids "3,7" becomes "'3','7'", giving WHERE ID IN ('3','7'). Each selected meter row
            // gets the submit time, the new audit order's number read from 部分装表审核事件表 and the state
            // 已发起.
            sql = string.Format(@"update 户表报装用户水表表 set 装表提交时间 = '{2}', 部分审核工单编号 = 
                            (select 工单编号 from 部分装表审核事件表 where ID = {0}),部分审核发起状态 = '已发起' 
                            where ID in ({1})", eventMainTableId, string.Join(",", ids.Split(',').Select(id => string.Format("'{0}'", Quote(id)))), nowtime);
            DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            // The meter update's row count is not checked; the workflow creation result is
            // returned.
            return rst;
        }
        #endregion

        #region 发起工单-返工事件
        /// <summary>
        /// 发起工单-返工事件
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="undertakeMen">发起人</param>
        /// <param name="ids"></param>
        /// <param name="userId"></param>
        /// <param name="opinion"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public int LaunchBackWork(string caseNo, string undertakeMen, string ids , string userId, string opinion, out string errMsg, out string statusCode)
        {
            string sql = "";
            statusCode = "";
            errMsg = "";

            //获理取事件的信息
            string eventSql = "select * from 工单事件配置表 where 事件名称 = '返工事件'";
            // Same steps as LaunchPartAudit, for the event named 返工事件.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(eventSql, out errMsg);
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "12001";
                errMsg = "返工事件未配置";
                return 0;
            }
            string bizCode = dt.Rows[0]["业务编码"].ToString();
            string bizType = dt.Rows[0]["业务类型"].ToString();
            string eventName = dt.Rows[0]["事件名称"].ToString();
            string tableName = dt.Rows[0]["事件主表"].ToString();
            int IsCreate = DBTool.ToInt(dt.Rows[0]["是否发起"]);
            EventInfoPostParam eventInfo = new EventInfoPostParam();
            eventInfo.BizCode = bizCode;
            eventInfo.TableName = tableName;
            eventInfo.EventName = eventName;

            //创建工程任务
            FlowInfoPostParam infoParam = new FlowInfoPostParam();
            infoParam.caseInfo.UserID = DBTool.ToInt(userId) ;

            eventInfo.DataParam = infoParam;

            //获取用户岗位
            List<string> lstStations = FlowMethod.GetUserStations(userId, out statusCode, out errMsg);
            if (lstStations.Count <= 0)
            {
                return 0;
            }
            string station = lstStations[0];

            string nowtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The initiator's name is stored in the rework record together with the time and the
            // opinion as the reason.
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId));

            //创建案例
            string applySql = "select * from 户表报装申请 where 工单编号 = '{0}'";
            applySql = string.Format(applySql, Quote(caseNo));
            // The application row supplies the original builder, address and contact details for
            // the rework case.
            DataTable extDt = DatabaseHelper.Instance.ExecuteDataTable(applySql, out errMsg);
            if (extDt == null || extDt.Rows.Count < 1)
            {
                return 0;
            }

            infoParam.flowNodeMeta.Values.Add(new TableValue("户表工程编号", extDt.Rows[0]["工单编号"].ToString()));//返工的户表编号
            infoParam.flowNodeMeta.Values.Add(new TableValue("发起返工时间", nowtime));
            infoParam.flowNodeMeta.Values.Add(new TableValue("发起返工人姓名", userName));
            infoParam.flowNodeMeta.Values.Add(new TableValue("发起返工原因", opinion));
            infoParam.flowNodeMeta.Values.Add(new TableValue("原施工人姓名", extDt.Rows[0]["施工人员"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("工程地址", extDt.Rows[0]["工程地址"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("联系人姓名", extDt.Rows[0]["联系人姓名"].ToString()));
            infoParam.flowNodeMeta.Values.Add(new TableValue("联系人电话号码", extDt.Rows[0]["联系人电话号码"].ToString()));
            List<FieldSchema> lstFields = new List<FieldSchema>();
            // Each of the eight values above is declared here as a text field under the same name.
            lstFields.Add(new FieldSchema("户表工程编号", "文本"));
            lstFields.Add(new FieldSchema("发起返工时间", "文本"));
            lstFields.Add(new FieldSchema("发起返工人姓名", "文本"));
            lstFields.Add(new FieldSchema("发起返工原因", "文本"));
            lstFields.Add(new FieldSchema("原施工人姓名", "文本"));
            lstFields.Add(new FieldSchema("工程地址", "文本"));
            lstFields.Add(new FieldSchema("联系人姓名", "文本"));
            lstFields.Add(new FieldSchema("联系人电话号码", "文本"));


            //通过事件名称查找流程名称
            sql = string.Format(@"SELECT * FROM [工单事件流程配置表] WHERE 1=1 and [事件名称]='{0}'", eventName);
            // The flow is found by event name, and its first node starts the rework case.
            DataTable dtFlow = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtFlow == null || errMsg != "" || dtFlow.Rows.Count == 0)
            {
                statusCode = "31002";
                errMsg = "未配置工单事件流程配置表";
                return 0;
            }
            string FlowName = dtFlow.Rows[0]["流程名称"].ToString();

            //获取流程的第一个节点
            string NodeName = FlowMethod.GetFirstNodeNameByFlowName(FlowName, out statusCode, out errMsg);
                if (string.IsNullOrWhiteSpace(NodeName))
                {
                    return 0;
                }
                infoParam.caseInfo.FlowName = FlowName;
                infoParam.caseInfo.NodeName = NodeName;
                infoParam.caseInfo.BizCode = eventInfo.BizCode;
                infoParam.caseInfo.EventName = eventInfo.EventName;
                infoParam.caseInfo.EventMainTable = eventInfo.TableName;
                infoParam.caseInfo.Undertakeman = undertakeMen;
                infoParam.caseInfo.Station = station;
                infoParam.caseInfo.IsCreate = IsCreate;
                infoParam.caseInfo.Opinion = opinion;
                int eventMainTableId = 0;
                // On failure, the event row this call wrote is deleted by ID and the method
                // returns 0 with code 51001.
                int rst = FlowMethod.WorkFlowCreateEx(out eventMainTableId, out errMsg, infoParam, eventInfo.TableName, lstFields);
                if (rst < 1)
                {
                    sql = string.Format("delete from {0} where ID = {1}", eventInfo.TableName, eventMainTableId);
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);

                    statusCode = "51001";
                    errMsg = "施工返工流程创建失败";
                    return 0;
                }
            // Marks the selected meter rows as 施工整改中 and links them to the new rework order's
            // number, read from table 返工事件.
            sql = string.Format(@"update 户表报装用户水表表 set 施工返工工单编号 = 
                            (select 工单编号 from 返工事件 where ID = {0}),施工返工状态 = '施工整改中' 
                            where ID in ({1})", eventMainTableId, string.Join(",", ids.Split(',').Select(id => string.Format("'{0}'", Quote(id)))));
            rst = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);

            // The application itself is set to 返工中.
            sql = string.Format(@"update 户表报装申请 set 事件状态 = '返工中' where 工单编号  = '{0}'", Quote(caseNo));
            rst = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            // Unlike LaunchPartAudit, this returns the row count of the final application update
            // rather than the workflow result.
            return rst;
        }
        #endregion

        #region 获取用户单位
        /// <summary>
        /// 获取用户单位
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public Dictionary<string, string> getUserInfo(int userID, out string errMsg, out string statusCode)
        {
            // The result maps a user's name to the name of a type-1 group the user belongs to.
            Dictionary<string, string> user = new Dictionary<string, string>();
            errMsg = "";
            statusCode = "0000";

            // Because the WHERE clause tests groups.[类型], rows without a matching group drop out.
            // A user with no type-1 group gives an empty dictionary.
            string sql = String.Format(@"SELECT users.名称 姓名,groups.[名称] 单位
                            FROM FLOW_USERS users 
                            LEFT JOIN FLOW_USER_ROLE roles 
                            ON users.[用户ID] = roles.[用户ID] 
                            LEFT JOIN FLOW_GROUPS groups 
                            ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 1 AND users.[用户ID] = {0}", userID);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            foreach (DataRow row in dt.Rows)
            {
                // If the same name appears twice, for example when a user belongs to two type-1
                // groups, the last department is kept.
                user[row["姓名"].ToString()] = row["单位"].ToString();

            }
            return user;
        }
        #endregion

        #region 发起工单-未完成事件查询
        /// <summary>
        /// 发起工单-未完成部分装表查询
        /// </summary>
        public List<ProjectApprovalModel> GetLaunchNoHandlerEvent(int pageSize, int pageNum, string sortFields, string direction, string state, string eventInfo, string userName, string caseNo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectApprovalModel> lstProjectApprovalModels = new List<ProjectApprovalModel>();

            // Selects the reporter's applications that have an acceptance number but no work order
            // yet.
            string querySql = String.Format("select * from 户表报装申请 where 上报人名称='{0}' and (工单编号 is null or 工单编号='') and (受理编号 is not null and 受理编号!='')", Quote(userName.Trim()));
            //带事件信息查询
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // One keyword is matched against five columns. Quote escapes only single quotes,
                // so % and _ in the keyword act as LIKE wildcards.
                querySql += string.Format(" and (工程名称 like '%{0}%' or 申报人姓名 like '%{0}%' or 业务性质 like '%{0}%' or 申报业务类型 like '%{0}%' or 工单编号 like '%{0}%' )", Quote(eventInfo));
            }

            //带起始、结束时间查询
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = DateTime.Now;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                // Both bounds are written with DateTime.ToString, which uses the current culture.
                querySql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", dtFrom.ToString(), dtTo.ToString());

            }

            //查询记录数
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(querySql, ref errMsg);

            //根据条件进行排序和分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For pageSize 10 and pageNum 3, startIndex is 21 and endIndex is 31. Paging runs
                // only when both are positive and sort fields are given; otherwise all matching
                // rows come back.
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * pageNum + 1;
                // Blank entries are dropped and each field is bracketed, so "上报时间, ID" becomes
                // "[上报时间],[ID]". Only the exact string "desc" passes true.
                string orderFields = string.Join(",", sortFields.Split(',').Where(f => !string.IsNullOrWhiteSpace(f)).Select(f => QuoteName(f)));
                querySql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(querySql, orderFields, startIndex, endIndex, direction == "desc");
            }

            //获取记录
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            // On failure this returns null rather than an empty list.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in dt.Rows)
            {
                ProjectApprovalModel pt = new ProjectApprovalModel();
                pt.ID = Convert.ToInt32(row["ID"]);
                pt.更新时间 = DBTool.ToDateString(row["更新时间"]);
                pt.工程编号 = row["工单编号"].ToString();
                pt.工程名称 = row["工程名称"].ToString();
                pt.事件编号 = row["事件编号"].ToString();
                pt.工程地址 = row["工程地址"].ToString();
                pt.工程区域 = row["工程区域"].ToString();
                pt.上报人部门 = row["上报人部门"].ToString();
                pt.上报人名称 = row["上报人名称"].ToString();
                // Some columns map to differently named properties: 联系人电话号码 to 申报人电话号码, 工单编号 to
                // 工程编号, 现场图片 to 图片 and 现场录音 to 录音.
                pt.申报人电话号码 = row["联系人电话号码"].ToString();
                pt.申报人姓名 = row["申报人姓名"].ToString();
                pt.申报业务类型 = row["申报业务类型"].ToString();
                pt.受理编号 = row["受理编号"].ToString();
                pt.业务性质 = row["业务性质"].ToString();
                pt.图片 = row["现场图片"].ToString();
                pt.录音 = row["现场录音"].ToString();
                pt.上报时间 = DBTool.ToDateString(row["上报时间"]);
                lstProjectApprovalModels.Add(pt);
            }

            return lstProjectApprovalModels;
        }


        /// <summary>
        /// 删除发起工单-未完成工程
        /// </summary>
        public int DeleteLaunchNoHandlerEvent(ProjectApprovalModel model, out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";

            // Only model.ID is used. Zero affected rows gives code 1001 and a return of 0.
            string sql = string.Format("delete from  户表报装申请 where ID = {0} ", model.ID);
            int rst = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            if (rst <= 0)
            {
                errMsg = "没有删除成功";
                statusCode = "1001";
                return 0;
            }
            return rst;
        }
        #endregion

        #region 获取工单业务申请上报信息

        /// <summary>
        /// 获取工单业务申请上报信息
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public ProjectApprovalModel GetProjectApprovalInfo(string bizName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            ProjectApprovalModel pm = new ProjectApprovalModel();
            // Joins the event configuration with its flow assignment by event name, for the given
            // business type. Only the first row is used.
            string sql = String.Format(@" select t1.*,t2.流程名称,t2.流程权限 from  工单事件配置表 t1 left join [工单事件流程配置表] t2
                              on t1.事件名称 = t2.事件名称
                               where t1.业务类型='{0}'", Quote(bizName));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // This failure returns an empty model, while the two later failures return null.
            if (dt == null || dt.Rows.Count == 0)
            {
                errMsg = "工单事件配置表配置错误";
                statusCode = "1001";
                return pm;
            }
            DataRow dr = dt.Rows[0];
            pm.事件名称 = dr["事件名称"].ToString();
            pm.事件主表 = dr["事件主表"].ToString();
            // Convert.ToInt32 throws on a DBNull, so 是否发起 and 是否上报 must be filled in.
            pm.是否发起 = Convert.ToInt32(dr["是否发起"]);
            pm.是否上报 = Convert.ToInt32(dr["是否上报"]);
            pm.流程名称 = dr["流程名称"].ToString();
            // Outer commas are removed, so ",a,b," becomes "a,b".
            pm.流程权限 = dr["流程权限"].ToString().Trim(',');
            // Lists the active flow's (流程状态 = 1) nodes of type 1 in ascending 序号, so the first row
            // is the lowest-numbered one.
            sql = string.Format(@"SELECT
                                tbl.[流程ID],
                                tbl.[流程名称],
                                node.[节点类型],
                                node.[节点名称],
                                node.[序号]
                            FROM
                                FLOWCTRLTBL tbl
                            LEFT JOIN FLOWNODE node ON tbl.[流程ID] = node.[流程ID]
                            WHERE
                                tbl.[流程状态]=1 AND tbl.流程名称 = '{0}' and 节点类型=1
                            ORDER BY
                                node.[序号] ASC ", Quote(pm.流程名称));
            DataTable dt1 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt1 == null || dt1.Rows.Count == 0)
            {
                errMsg = "流程建立错误";
                statusCode = "1002";
                return null;
            }
            pm.节点名称 = dt1.Rows[0]["节点名称"].ToString();
            // The field set comes from the node configuration row of that flow and node.
            sql = string.Format("select * from  工单流程节点配置表 where 流程名称='{0}' and  节点名称='{1}'", Quote(pm.流程名称), Quote(pm.节点名称));
            DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt2 == null || dt2.Rows.Count == 0)
            {
                errMsg = "工单流程节点配置表配置错误";
                statusCode = "1003";
                return null;
            }
            pm.字段集 = dt2.Rows[0]["字段集"].ToString().Trim(',');
            return pm;

        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string Quote(string value)
        {
            // Doubles single quotes for use inside '...' literals. For example O'Brien becomes
            // O''Brien, and null becomes an empty string.
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 以方括号引用SQL标识符（表名、字段名）
        /// </summary>
        private static string QuoteName(string name)
        {
            // Trims spaces and outer brackets, then doubles any inner ]. For example " [my]table "
            // gives "[my]]table]". A dotted name such as dbo.T becomes the single identifier
            // [dbo.T].
            return "[" + (name ?? "").Trim().Trim('[', ']').Replace("]", "]]") + "]";
        }
    }
}
