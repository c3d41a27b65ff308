/*
 * Workflow hooks that override CaseManagerInjection callbacks, which the host calls around event
 * reporting, event state changes, work order creation and work order completion. Each hook
 * branches on the flow name, event name, target status or main table, then runs SQL through the
 * shared DatabaseHelper.Instance. Statements are built with string.Format, and each quoted value
 * passes through EscapeSql. Some branches also call the commercial and project SOAP clients, whose
 * endpoints come from appSettings with a built-in fallback. The bool hooks report through
 * statusCode and errMsg; the void hooks keep their outcome in a local message only.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Data;
using Robot;
// DBTool is the Lawer's (the one DBTool; Robot holds none).
using DBTool = CityServer.Lawer.DBTool;
using CityWorkFlow.Module;
using TelnoDex;
using MapgisCity_PatrolRepair_Lordazo.Commercial;
using MapgisCity_PatrolRepair_Lordazo.ProjectService;
using TelnoDex.DAL.Xa;

namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// Holds no fields, so each call is independent; all state shared between hooks lives in the
    /// database tables they read and write.
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// 强制流程推进前扩展功能（抄送、群发等）
        /// </summary>
        /// <param name="param"> 提交信息</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns>提交情况</returns>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            // No checks are made before a forced handover: errMsg stays empty and true is returned
            // for every input.
            errMsg = "";

            return true;
        }

        /// <summary>
        /// 事件上报后扩展功能（抄送、群发等）
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="statusCode">操作状态码</param>
        /// <param name="errMsg">返回信息</param>
        /// <returns>创建情况</returns>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            errMsg = "";
            // Status stays 0000 and true is returned whatever the update does; any database
            // message is only left in errMsg for the caller.
            statusCode = "0000";

            // Only the 隐患上报 event is touched. Its 处理站点 is rewritten from 站点_城北网络 to 站点_城北, and the
            // extra condition leaves rows holding any other station unchanged.
            if ("隐患上报" == eventName)
            {
                string sql = string.Format("update {0} set 处理站点 = '站点_城北' where 事件编号='{1}' and 处理站点='站点_城北网络'", eventMainTable, EscapeSql(eventCode));

                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            }

            return true;
        }

        /// <summary>
        /// 修改事件状态前扩展功能（抄送、群发等）
        /// </summary>
        /// <param name="eventMainTable">事件主表</param>
        /// <param name="eventCode"> 事件编号</param>
        /// <param name="eventStatus"> 执行后状态</param>
        /// <param name="statusCode">返回状态值</param>
        /// <param name="errMsg"> 返回错误信息</param>
        /// <returns>执行情况</returns>
        public override bool BeforeEditEventState(string eventMainTable, string eventCode, string eventStatus, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";

            // Closing an event (target status 已处理) is blocked while any of its work orders has a
            // consumables record with 是否发料失败 = 1; every other target status passes straight
            // through with 0000.
            if("已处理" == eventStatus)
            {
                // The join on 工单编号 limits the count to consumables records belonging to this
                // event's work orders.
                string sql = string.Format(@"select t1.* from dbo.工单流程状态表 t1
                          join CIV_SAP_耗材记录表 t2 on t1.工单编号 = t2.工单编号
                          where 事件编号 = '{0}' and 是否发料失败 = 1", EscapeSql(eventCode));
                int count = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

                // A non-empty errMsg means the count query itself failed; this is reported as 3001
                // before the count is looked at, so the count is ignored in that case.
                if(errMsg != "")
                {
                    statusCode = "3001";
                    return false;
                }

                // Any positive count blocks closing, e.g. one failed issue among five records
                // gives count 1, which returns false with 2001 and the message below.
                if(count > 0)
                {
                    errMsg = "该事件关联的工单存在物料发送失败情况，无法关单";
                    statusCode = "2001";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 修改事件状态后扩展功能（抄送、群发等）
        /// </summary>
        /// <param name="eventMainTable">事件主表</param>
        /// <param name="eventCode"> 事件编号</param>
        /// <param name="eventStatus"> 执行后状态</param>
        /// <param name="reason"> 事件描述</param>
        /// <param name="statusCode">返回状态值</param>
        /// <param name="errMsg"> 返回错误信息</param>
        /// <returns>执行情况</returns>
        public override bool AfterEditEventState(string eventMainTable, string eventCode, string eventStatus, string reason, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Only these two main tables get post-processing, and only when the new status is 已处理;
            // every other table or status falls through to true with 0000.
            if (eventMainTable == "工商户户内置换事件表")
            {
                if (eventStatus == "已处理") 
                {
                    // A data dictionary value of exactly "1" for 点火不创建工商户 returns success without
                    // calling CommercialOper at all.
                    if (WorkFlowSupport.getDataDictValue("点火不创建工商户") == "1") 
                    {
                        return true;
                    }
                    // The returned string is the error message: null or empty means success, and
                    // anything else is passed out as errMsg with 2001.
                    errMsg = new CommercialOper().AfterEditEventState(eventCode);
                    if (string.IsNullOrEmpty(errMsg)) {
                        return true;
                    }
                    statusCode = "2001";
                    return false;
                }
            }
            else if (eventMainTable == "碰接置换事件表") 
            {
                if (eventStatus == "已处理") 
                {
                    // eventCode may hold several codes separated by commas; each is escaped and
                    // quoted, so A1,B'2 becomes ('A1','B''2'), and all matching rows are marked
                    // 已完成 in one statement. Codes are not trimmed, so a space after a comma
                    // becomes part of the next code.
                    string sql = string.Format("update 碰接置换事件表 set 碰接置换状态 = '已完成' where 事件编号 in ({0})", String.Join(",", eventCode.Split(',').Select(a => { return String.Format("'{0}'", EscapeSql(a)); })));
                    int cnt= DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                    // Success needs both an empty errMsg and at least one updated row; zero
                    // updated rows, e.g. for an unknown code, returns 2001 even when errMsg is
                    // empty.
                    if (string.IsNullOrEmpty(errMsg) && cnt >= 1) 
                    {
                        return true;
                    }
                    statusCode = "2001";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 创建工单后扩展功能（抄送、群发等）
        /// </summary>
        /// <param name="param">提交参数</param>
        public override void AfterCreate(FlowInfoPostParam param)
        {
            // The hook returns void, so msg and code only record the outcome inside this method.
            string msg = "";
            string code = "0000";
            string date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            try
            {
                // Runs only at the 派单 node of 置换方案制定. It copies the values of fields that both
                // tables define, matched by name, from the 碰接置换事件表 metadata into the new work
                // order row.
                if (param.caseInfo.FlowName == "置换方案制定" && param.caseInfo.NodeName == "派单")
                {
                    FlowNodeMeta table1 = new FlowNodeMeta();
                    FlowNodeMeta table2 = new FlowNodeMeta();
                    FlowConfigOper oper = new FlowConfigOper();
                    // Taking [0] of an empty result throws, which the catch below turns into the
                    // generic 2001 message; the second lookup overwrites code and msg from the
                    // first.
                    table1 = oper.GetTableGroupMetaByFieldGroup("碰接置换事件表", "", "", out code, out msg)[0];
                    table2 = oper.GetTableGroupMetaByFieldGroup("置换方案工单表", "", "", out code, out msg)[0];
                    string sql = "update 置换方案工单表 set ";
                    // The four nested loops pair every field of the event table with every field
                    // of the work order table, and append name='value' for each pair whose
                    // FieldName matches.
                    foreach (SchemaGroup group in table1.Groups)
                    {
                        foreach (FieldSchema field in group.Schema)
                        {

                            foreach (SchemaGroup group2 in table2.Groups)
                            {
                                foreach (FieldSchema field2 in group2.Schema)
                                {
                                    if (field.FieldName == field2.FieldName)
                                    {
                                        string value = "";
                                        // Scans all of table1.Values and keeps the last entry with
                                        // the matching name; a field with no entry is written as
                                        // an empty string.
                                        foreach (TableValue tv in table1.Values)
                                        {
                                            if (tv.FieldName == field.FieldName)
                                            {
                                                value = tv.FieldValue;
                                            }
                                        }

                                        sql += string.Format("{0}='{1}',", field.FieldName, EscapeSql(value));
                                    }
                                }
                            }
                        }
                    }
                    // Removes the trailing separator, e.g. set A='1',B='2', becomes set
                    // A='1',B='2' before the where clause is appended.
                    sql = sql.Trim(new Char[] { ',' });
                    sql += string.Format(" where 工单编号 = '{0}'", EscapeSql(param.caseInfo.CaseNo));
                    // Fewer than one affected row, e.g. when no work order has this CaseNo, is
                    // recorded locally as 2001 with the sync failure message.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        code = "2001";
                        msg = "EX2001：同步碰接置换事件信息失败";
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                msg = "EX2001：服务接口调用失败，请联系开发人员";
                code = "2001";
                return;
            }
        }

        /// <summary>
        /// 工单结束后扩展功能（抄送、群发等）
        /// </summary>
        /// <param name="param">提交参数</param>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            string msg = "";
            // One timestamp is taken per call and written as 创建时间 in every 停气列表 row this call
            // inserts.
            string date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            try
            {
                // Branches on FlowName and runs at most one branch per call; each branch updates
                // 碰接置换事件表 state, adds a 停气列表 row, or calls an external service.
                if (param.caseInfo.FlowName == "碰接方案制定")
                {
                    string sql = "";
                    //同步供气中断时间，截止时间

                    sql = string.Format("update dbo.碰接置换事件表 set 事件状态 = '待处理' where 事件编号 = '{0}'", EscapeSql(param.caseInfo.EventCode));

                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        msg = "EX2001：调用流程配置接口失败";
                        return;
                    }

                    sql = string.Format("select * from dbo.碰接置换事件表 where 事件编号 = '{0}'", EscapeSql(param.caseInfo.EventCode));
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                    // A null table, no rows or a database message all stop the branch; only the
                    // first row is read.
                    if (dt == null || dt.Rows.Count < 1 || msg != "")
                    {
                        msg = "EX2001：该事件没有对应的碰接置换信息";
                        return;
                    }
                    // The planned connection window becomes the gas-stop window. These columns are
                    // read with DBTool.ToString, while the repair branches below use ToDateString.
                    string ayfw = DBTool.ToString(dt.Rows[0]["停气范围"]);
                    string kszt = DBTool.ToString(dt.Rows[0]["计划碰接开始时间"]);
                    string jzzt = DBTool.ToString(dt.Rows[0]["计划碰接结束时间"]);

                    // Inserts one gas-stop entry with business type 碰接置换 and 是否延期 written unquoted
                    // as the number 0.
                    sql = string.Format(@"insert into dbo.停气列表 
                                            (任务编号, 业务类型, 停气范围, 停气开始时间, 停气截止时间, 创建时间, 是否延期)
                                            values 
                                            ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', {6})", EscapeSql(param.caseInfo.EventCode), "碰接置换", EscapeSql(ayfw), EscapeSql(kszt), EscapeSql(jzzt), date, 0);
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        msg = "EX2001：停气列表信息录入失败";
                        return;
                    }

                }
                else if (param.caseInfo.FlowName == "置换方案制定")
                {
                    string sql = "";

                    // Same status reset as the 碰接方案制定 branch, but no 停气列表 row follows.
                    sql = string.Format("update dbo.碰接置换事件表 set 事件状态 = '待处理' where 事件编号 = '{0}'", EscapeSql(param.caseInfo.EventCode));

                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        msg = "EX2001：调用流程配置接口失败";
                        return;
                    }

                }
                else if (param.caseInfo.FlowName == "巡线监测")
                {
                    string sql = "";

                    // Finishing 巡线监测 marks the connection replacement 已完成 directly.
                    sql = string.Format("update dbo.碰接置换事件表 set 碰接置换状态 = '已完成' where 事件编号 = '{0}'", EscapeSql(param.caseInfo.EventCode));

                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        msg = "EX2001：调用流程配置接口失败";
                        return;
                    }

                }
                else if (param.caseInfo.FlowName == "维修方案制定")
                {
                    // Reads the fault report for this event. Its 影响范围 and stop times fill the 停气列表
                    // row, and the event name is used as the business type.
                    string sql = string.Format("select * from dbo.事件故障上报表 where 事件编号 = '{0}'", EscapeSql(param.caseInfo.EventCode));
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                    if (dt == null || dt.Rows.Count < 1 || msg != "")
                    {
                        msg = "EX2001：该事件没有对应的碰接置换信息";
                        return;
                    }
                    string ayfw = DBTool.ToString(dt.Rows[0]["影响范围"]);
                    string kszt = DBTool.ToDateString(dt.Rows[0]["停气开始时间"]);
                    string jzzt = DBTool.ToDateString(dt.Rows[0]["停气截止时间"]);

                    sql = string.Format(@"insert into dbo.停气列表 
                                            (任务编号, 业务类型, 停气范围, 停气开始时间, 停气截止时间, 创建时间, 是否延期)
                                            values 
                                            ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', {6})", EscapeSql(param.caseInfo.EventCode), EscapeSql(param.caseInfo.EventName), EscapeSql(ayfw), EscapeSql(kszt), EscapeSql(jzzt), date, 0);
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        msg = "EX2001：停气列表信息录入失败";
                        return;
                    }

                }
                else if (param.caseInfo.FlowName == "场站维修方案制定")
                {
                    // The table name comes from caseInfo.EventMainTable, so whatever main table
                    // the event uses must have 影响范围, 停气开始时间 and 停气截止时间 columns.
                    string sql = string.Format("select * from {0} where 事件编号 = '{1}'", param.caseInfo.EventMainTable, EscapeSql(param.caseInfo.EventCode));
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                    if (dt == null || dt.Rows.Count < 1 || msg != "")
                    {
                        msg = "EX2001：该事件没有对应的碰接置换信息";
                        return;
                    }
                    string ayfw = DBTool.ToString(dt.Rows[0]["影响范围"]);
                    string kszt = DBTool.ToDateString(dt.Rows[0]["停气开始时间"]);
                    string jzzt = DBTool.ToDateString(dt.Rows[0]["停气截止时间"]);

                    sql = string.Format(@"insert into dbo.停气列表 
                                            (任务编号, 业务类型, 停气范围, 停气开始时间, 停气截止时间, 创建时间, 是否延期)
                                            values 
                                            ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', {6})", EscapeSql(param.caseInfo.EventCode), EscapeSql(param.caseInfo.EventName), EscapeSql(ayfw), EscapeSql(kszt), EscapeSql(jzzt), date, 0);
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        msg = "EX2001：停气列表信息录入失败";
                        return;
                    }

                }
                else if (param.caseInfo.FlowName == "户内置换")
                {
                    string commercialUrl = "";
                    try
                    {
                        // The endpoint comes from the CalnobexCommercial app setting. Both an
                        // exception and a missing or empty value fall back to the built-in
                        // address.
                        commercialUrl = ConfigurationManager.AppSettings["CalnobexCommercial"];
                    }
                    catch (Exception e)
                    {
                        commercialUrl = "http://crm.example:20001/services/commercial";
                    }
                    if (string.IsNullOrEmpty(commercialUrl))
                    {
                        commercialUrl = "http://crm.example:20001/services/commercial";
                    }

                    commercial sever = new commercial();
                    sever.Url = commercialUrl;
                    string sql = string.Format("select 工程编号 from 工商户户内置换事件表 where 事件编号='{0}'", EscapeSql(param.caseInfo.EventCode));

                    // finishFiring is called only when the event has a non-blank 工程编号; the time is
                    // passed as DateTime.Now text in the current culture's default format.
                    string projectcode =DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref msg));

                    if (!string.IsNullOrWhiteSpace(projectcode))
                    {
                        sever.finishFiring(projectcode, DateTime.Now.ToString());
                    }
                }
                else if (param.caseInfo.FlowName == "碰接执行")
                {
                    string projectUrl = "";
                    try
                    {
                        // Same fallback pattern as the commercial endpoint, using the
                        // CalnobexProject setting.
                        projectUrl = ConfigurationManager.AppSettings["CalnobexProject"];
                    }
                    catch (Exception e)
                    {
                        projectUrl = "http://project.example/ServiceEngine/soap/projectService";
                    }
                    if (string.IsNullOrEmpty(projectUrl))
                    {
                        projectUrl = "http://project.example/ServiceEngine/soap/projectService";
                    }

                    calnobexProjectService sever = new calnobexProjectService();
                    sever.Url = projectUrl;

                    string sql = string.Format("select 是否立即置换 from 碰接置换事件表 where 事件编号='{0}'", EscapeSql(param.caseInfo.EventCode));
                    string isRightNow = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref msg));
                    // 是否立即置换 picks the next state: 是 gives 待处理 with 试运行, and 否 gives 待审核 with 待置换.
                    if (isRightNow == "是")
                    {
                        sql = string.Format("update dbo.碰接置换事件表 set 事件状态 = '待处理',碰接置换状态 = '试运行' where 事件编号 = '{0}'", EscapeSql(param.caseInfo.EventCode));
                    }
                    else if(isRightNow == "否")
                    {
                        sql = string.Format("update dbo.碰接置换事件表 set 事件状态 = '待审核',碰接置换状态 = '待置换' where 事件编号 = '{0}'", EscapeSql(param.caseInfo.EventCode));
                    }

                    // A failed update only sets msg. Unlike the earlier branches, this one does
                    // not return, so the project sync below still runs.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        msg = "EX2001：调用流程配置接口失败";
                    }
                    // Only immediate replacement notifies the project service. It passes 2 with
                    // the 工程编号 and leaves the service's errMsg local.
                    if (isRightNow == "是")
                    {
                        sql = string.Format("select 工程编号 from 碰接置换事件表 where 事件编号='{0}'", EscapeSql(param.caseInfo.EventCode));
                        string projectcode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref msg));
                        string errMsg = "";
                        if (!string.IsNullOrWhiteSpace(projectcode))
                        {
                            sever.SyncCollisionState(projectcode, 2, out errMsg);
                        }
                    }
                }
                else if (param.caseInfo.FlowName == "置换通气")
                {
                    // 置换通气 sets 试运行 and then syncs 2 to the project service for any non-blank
                    // 工程编号, even if the update changed no rows.
                    string sql = string.Format("update dbo.碰接置换事件表 set 碰接置换状态 = '试运行' where 事件编号 = '{0}'", EscapeSql(param.caseInfo.EventCode));

                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        msg = "EX2001：调用流程配置接口失败";
                    }

                    string projectUrl = "";
                    try
                    {
                        projectUrl = ConfigurationManager.AppSettings["CalnobexProject"];
                    }
                    catch (Exception e)
                    {
                        projectUrl = "http://project.example/ServiceEngine/soap/projectService";
                    }
                    if (string.IsNullOrEmpty(projectUrl))
                    {
                        projectUrl = "http://project.example/ServiceEngine/soap/projectService";
                    }

                    calnobexProjectService sever = new calnobexProjectService();
                    sever.Url = projectUrl;

                    sql = string.Format("select 工程编号 from 碰接置换事件表 where 事件编号='{0}'", EscapeSql(param.caseInfo.EventCode));
                    string projectcode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref msg));
                    string errMsg = "";
                    if (!string.IsNullOrWhiteSpace(projectcode))
                    {
                        sever.SyncCollisionState(projectcode, 2, out errMsg);
                    }
                }
                else if (param.caseInfo.FlowName == "拆改移执行" || param.caseInfo.FlowName == "维修执行")
                {
                    //关联表操作
                    string sql = string.Format(@"select 父事件编号,父事件主表 from 工单事件关联表 t1 join 工单流程状态表 t2 on t1.子事件编号 = t2.事件编号 
                                                    where 工单编号 = '{0}'", EscapeSql(param.caseInfo.CaseNo));

                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                    if (dt == null || dt.Rows.Count < 1 || msg != "")
                    {
                        msg = "EX2001：该工单没有对应的关联隐患事件";
                        return;
                    }

                    string parenttable = dt.Rows[0]["父事件主表"].ToString();
                    string parentcode = dt.Rows[0]["父事件编号"].ToString();

                    // The parent must exist and must not be 无效. The table name comes from the
                    // association row, and only the code is escaped.
                    sql = string.Format(@"select * from {0} where 事件编号='{1}' and 事件状态 != '无效' ", parenttable, EscapeSql(parentcode));
                    if (DatabaseHelper.Instance.GetRecordCount(sql, ref msg) < 1)
                    {
                        msg = "EX2001：该工单对应的关联隐患事件无效";
                        return;
                    }

                    // row_number partitioned by 流程名称 and ordered by ID descending keeps only the
                    // newest node configuration for this flow, e.g. rows with ID 3 and 7 yield the
                    // row with ID 7.
                    sql = string.Format(@"select 表名,字段集 from (select t.*, row_number() over (partition by t.流程名称 order by ID desc) rn from 
                                             (select * from 工单流程节点配置表 where 流程名称 = '{0}') t ) a  where a.rn=1", EscapeSql(param.caseInfo.FlowName));

                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                    if (dt == null || dt.Rows.Count < 1 || msg != "")
                    {
                        msg = "EX2001：该工单流程节点配置错误";
                        return;
                    }

                    string tablename = dt.Rows[0]["表名"].ToString();
                    // 字段集 is a comma list of columns. Commas at either end are trimmed so it can
                    // serve as the select list.
                    string fields = dt.Rows[0]["字段集"].ToString().Trim(new char[] { ',' });

                    sql = string.Format("select {0} from {1} where 工单编号 = '{2}'", fields, tablename, EscapeSql(param.caseInfo.CaseNo));
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref msg);
                    if (dt == null || dt.Rows.Count < 1 || msg != "")
                    {
                        msg = "EX2001：调用流程配置接口失败";
                        return;
                    }

                    // These three columns must appear in 字段集; if one is missing, the DataRow
                    // indexer throws and the catch below handles it.
                    string qksm = dt.Rows[0]["情况说明"].ToString();
                    string jcsj = dt.Rows[0]["完成时间"].ToString();
                    string xcts = dt.Rows[0]["现场照片"].ToString();

                    // Copies the work order's description, completion time and photos back to the
                    // parent event as 整改情况, 实际整改时间 and 整改照片.
                    sql = string.Format("update {0} set 整改情况='{1}', 实际整改时间='{2}',整改照片='{3}' where 事件编号='{4}'", parenttable, EscapeSql(qksm), EscapeSql(jcsj), EscapeSql(xcts), EscapeSql(parentcode));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg) < 1)
                    {
                        msg = "EX2001：调用流程配置接口失败";
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from a branch, such as a missing column or a SOAP fault, is
                // reduced to this generic message, which stays local.
                msg = "EX2001：服务接口调用失败，请联系开发人员";
            }
        }


        /// <summary>
        /// 新增事件表一行数据之后扩展功能（抄送、群发等）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">排序字段（可在填报后增加工单号）</param>
        /// <param name="nodeMeta">填报数据</param>
        /// <param name="eventTableName">事件主表名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="operUid">操作人</param>
        /// <param name="statusCode">截断标示</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns>执行情况</returns>
        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, 
                                    string eventTableName, string eventCode, string operUid, 
                                    out string statusCode, out string errMsg)
        {
            // Nothing happens after a row insert: statusCode is empty rather than 0000 as in the
            // other hooks, and true is returned.
            statusCode = "";
            errMsg = "";

            return true;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value fits inside a '...' literal, e.g. it's
            // becomes it''s. A null value is returned as null, and string.Format then renders it
            // as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
