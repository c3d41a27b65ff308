/*
 * Runs the work-order lifecycle on top of a workflow engine: creating a case from a submitted
 * form, handing it to the next handlers, and closing it, while keeping the business tables, the
 * status table and the history table in step. Each of the three entry points looks up an
 * interface-class path configured for the flow. When one is set, it calls the matching Before
 * hook, which can veto, and after the database work commits it calls the After hook, whose
 * failures are only logged. Handlers are resolved through a cascade of engine lookups. Form values
 * are merged into the operation table and copied into other configured tables. Each operation's
 * follow-up SQL shares one connection, one transaction and one command whose parameters build up
 * statement by statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Runtime.Serialization.Json;
using MelveTec.WorkFlowDotNet;
using System.ServiceModel.Activation;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using CityWorkFlow.Model;
using System.Data.SqlClient;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowModel.DataConstants;
using System.Data.Common;
using RalveNia.DAL.Model;
using TelnoDex;

namespace TelnoDex
{
    /// <summary>
    /// Holds only static methods and no fields, so every call reads its configuration from the
    /// database again and calls do not depend on one another except through the objects passed in.
    /// </summary>
    public class FlowMethod
    {
        /// <summary>
        /// 根据流程名称获取第一个节点的节点名称
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">返回信息</param>
        public static string GetFirstNodeNameByFlowName(string flowName, out string statusCode, out string errMsg)
        {
            // Starts as success; only the failure branch below changes the code, so callers must
            // test statusCode rather than wait for an exception.
            statusCode = StatusCode.Code0000;
            errMsg = "";
            // The flow name goes into the SQL text with each single quote doubled, so a name
            // containing ' becomes '' and stays inside the literal. A null name becomes "". Node
            // type 1 selects the starting node. If the join returns several rows, only the first
            // is read below.
            string strSql = string.Format(@"SELECT node.节点名称 FROM FLOWCTRLTBL ctl LEFT JOIN FLOWNODE node ON ctl.[流程ID] = node.[流程ID] WHERE ctl.[流程名称] = '{0}' AND node.[节点类型] = 1", (flowName ?? "").Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // A null table, any error text from the helper or zero rows all lead to the same
            // result: Code4001, a fixed message and an empty string. A helper error message is
            // therefore replaced, not passed on.
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = StatusCode.Code4001;
                errMsg = "未查询到流程首节点";
                return "";
            }
            return dt.Rows[0]["节点名称"].ToString();
        }

        /// <summary>
        /// 通过UserID获取站点
        /// </summary>
        /// <param name="userID">数据表主键</param>
        public static string GetUserStationByUserID(string userID)
        {
            string userStations = "";
            //获取用户的站点信息
            List<DbPara> datas = new List<DbPara>();
            // The user ID is bound as a parameter here, unlike the sibling methods that build the
            // SQL text with doubled quotes.
            datas.Add(DbPara.New("UserId", userID));
            // In T-SQL LIKE, [_] matches a literal underscore, so only group names that begin with
            // 站点 followed by an underscore qualify. DISTINCT removes the duplicates a user gets
            // when several roles point to the same group.
            string strSql = @"select distinct FLOW_GROUPS.名称 from 
                                                FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
                                                where FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                                                and FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                                                and FLOW_GROUPS.类型 = 2
                                                and FLOW_USERS.用户ID = @UserId
                                                and FLOW_GROUPS.名称 like '站点[_]%'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, datas.ToArray());
            // An empty result gives "" with no commas at all. A non-empty result always starts and
            // ends with a comma, so callers can tell the two cases apart.
            if (dt == null || dt.Rows.Count < 1)
            {
                return "";
            }
            foreach (DataRow dr in dt.Rows)
            {
                string temp1 = dr["名称"].ToString();
                if (temp1.IndexOf("站点_") > -1)
                {
                    // Each name is followed by a comma. Example: rows 站点_A and 站点_B build
                    // "站点_A,站点_B,", and the return below adds the leading comma to give
                    // ",站点_A,站点_B,", so every name sits between commas.
                    userStations += temp1 + ",";
                }
            }
            return "," + userStations;
        }
        /// <summary>
        /// 获取账号权限范围内的站点数据包
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        public static List<string> GetUserStations(string userID, out string statusCode, out string errMsg)
        {
            // Success is the default. It is replaced only when the query fails or returns nothing.
            statusCode = StatusCode.Code0000;
            errMsg = "";
            List<string> sublist = new List<string>();
            // The ID is embedded with single quotes doubled, and null becomes "". The WHERE clause
            // filters on the joined group columns, so roles without a matching group row drop out
            // even though the join is LEFT. The same 站点[_]% filter as in GetUserStationByUserID
            // applies.
            string strSql = string.Format(
                @"SELECT groups.[名称] FROM FLOW_USER_ROLE role 
                                        LEFT JOIN FLOW_GROUPS groups ON role.[机构ID] = groups.[机构ID] 
                                        WHERE role.[用户ID] = '{0}' AND groups.[类型] = 2 AND groups.[名称] LIKE '站点[_]%'",
                (userID ?? "").Replace("'", "''"));
            DataTable dtUserStaion = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // On failure the method returns an empty list, never null, with Code31001. The message
            // is built by appending text to errMsg, which is "" when the query ran but found no
            // rows.
            if (dtUserStaion == null || errMsg != "" || dtUserStaion.Rows.Count == 0)
            {
                statusCode = StatusCode.Code31001;
                errMsg = errMsg + errMsg + ",或人员未配置角色";
                return sublist;
            }
            foreach (DataRow dr in dtUserStaion.Rows)
            {
                // Removes duplicates while keeping the order of first appearance. This is a linear
                // search per row, which is fine for the handful of stations one user has.
                if (!sublist.Contains(dr["名称"].ToString()))
                {
                    sublist.Add(dr["名称"].ToString());
                }
            }
            return sublist;
        }


        /// <summary>
        /// 获取流程节点类型
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static int GetFlowNodeType(string flowName, string nodeName)
        {
            // Looks only at flows whose 流程状态 is 1. The node is matched by name within that flow.
            // The value goes through DBTool.ToInt. HandAddappointHandRols acts on 1, which it
            // treats as the first node, and on 0, and ignores any other value.
            string strSql = @"SELECT FLOWNODE.[节点类型] FROM FLOWNODE 
                           LEFT JOIN FLOWCTRLTBL ON FLOWNODE.[流程ID] = FLOWCTRLTBL.[流程ID] WHERE FLOWCTRLTBL.[流程状态] = 1 
                           AND FLOWCTRLTBL.[流程名称] = @FlowName AND FLOWNODE.[节点名称] = @NodeName";
            List<DbPara> lstDataPara = new List<DbPara>();
            lstDataPara.Add(DbPara.New("FlowName", flowName));
            lstDataPara.Add(DbPara.New("NodeName", nodeName));
            return DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(strSql, lstDataPara.ToArray()));
        }

        /// <summary>
        /// 获取指定用户的已办理节点名称(根据流程的sql语言)
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static string GetUndertakeNodesByUserID(string caseNo, string userID)
        {
            string msg = "";
            // The handler filter is optional. A blank userID adds no condition and returns the
            // nodes handled by anyone. Otherwise the ID is embedded with quotes doubled.
            string strUserId = string.IsNullOrWhiteSpace(userID) ? "" : " and t1.承办人ID='" + userID.Replace("'", "''") + "'";
            // The inner query numbers each activity's completed records (已办事件 not null) from
            // newest to oldest, and rank = 1 keeps only the latest handling of each activity. The
            // outer query joins flownode for the node name and sorts by that latest time, oldest
            // first.
            string strSql = string.Format(
                @"select  a.活动ID ,a.节点名称,T.案件编号 from flownode a,
                        (select  b.活动ID,b.案件编号,b.承办时间 from
                                (SELECT top 100 percent t1.活动ID,t1.案件编号,t1.承办时间, ROW_NUMBER() over(partition by t1.活动ID,t1.活动ID,t1.案件编号 order by t1.承办时间 desc)rank
                                  FROM [dbo].[LANDFLOWGLOB] t1 left join [dbo].[LANDFLOWGLOB] t2 on t2.PRESTEP = t1.ID0
                                  where t1.案件编号='{0}' {1}  and t1.已办事件 is not null 
								  order by t1.承办时间
                                  ) b
                                  where b.rank=1)T  
                                  where a.活动ID = T.活动ID 
                                  order by T.承办时间", (caseNo ?? "").Replace("'", "''"), strUserId);
            DataTable dtHistory = DatabaseHelper.Instance.ExecuteDataTable(strSql, out msg);
            // An error, a null table or no rows all give "", so callers cannot tell a failed query
            // from a case nobody has handled.
            if (msg != "" || dtHistory == null || dtHistory.Rows.Count < 1)
            {
                return "";
            }
            List<string> names = new List<string>();
            foreach (DataRow dr in dtHistory.Rows)
            {
                names.Add(dr["节点名称"].ToString());
            }
            // Example: activities handled at 09:00 (node 受理) and 10:30 (node 派遣) give "受理、派遣". An
            // activity handled several times appears only once, at the position of its latest
            // time.
            string nodenames = string.Join("、", names.ToArray());
            return nodenames;
        }

        /// <summary>
        /// 获取对应的自定义接口接口类路径
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <returns>对应的自定义接口接口类路径</returns>
        public static string GetInterfaceDocByFlowName(string flowName)
        {
            string msg = "";
            List<DbPara> lstDataPara = new List<DbPara>();
            // Null becomes "" before binding, so the lookup runs and simply matches no flow
            // instead of sending a null parameter.
            lstDataPara.Add(DbPara.New("FlowName", flowName ?? ""));
            string strSql = @"select 接口配置 from dbo.工单流程配置表 where 流程名称 = @FlowName";
            string strInterDoc = "";
            // Checks the column first, so on a database without the 接口配置 column the SELECT never
            // runs and the result is "". Every caller treats "" as "no custom interface
            // configured" and skips all hooks.
            if (DatabaseHelper.Instance.ExistColumn("工单流程配置表", "接口配置", out msg))
            {
                strInterDoc = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, lstDataPara.ToArray()));
            }

            return strInterDoc;
        }

        /// <summary>
        /// 获取对应的自定义事件接口接口类路径
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <returns>对应的自定义接口接口类路径</returns>
        public static string GetInterfaceDocByEventName(string eventName)
        {
            string msg = "";
            List<DbPara> lstDataPara = new List<DbPara>();
            // Same pattern as GetInterfaceDocByFlowName, but keyed by event name against the event
            // configuration table. WorkFlowFinish uses it for the event-state hooks.
            lstDataPara.Add(DbPara.New("EventName", eventName ?? ""));
            string strSql = @"select 事件接口配置 from dbo.工单事件配置表 where 事件名称 = @EventName";
            string strInterDoc = "";
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "事件接口配置", out msg))
            {
                strInterDoc = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, lstDataPara.ToArray()));
            }

            return strInterDoc;
        }

        /// <summary>
        /// 获取对应的自定义台账接口接口类路径
        /// </summary>
        /// <param name="tableName">台账表单类型</param>
        /// <returns>对应的自定义接口接口类路径</returns>
        public static string GetInterfaceDocByTableName(string tableName)
        {
            string msg = "";
            string doc = "";
            List<DbParam> paras = new List<DbParam>();
            // The same parameter list is passed to both queries below. This uses DbParam with the
            // overload that also returns an error message through msg.
            paras.Add(DbParam.New("tableName", tableName));
            string strSql = string.Format(@"select top 1 接口配置 from dbo.工单台账模型配置表 where 台账表名 = @tableName");
            // Tries the ledger-model configuration first and returns as soon as it finds a
            // non-blank path.
            doc = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, out msg, paras));
            if (!string.IsNullOrWhiteSpace(doc))
                return doc;
            // Falls back to the general table configuration. Its result is returned even when
            // blank, so "" means neither table has an entry.
            strSql = string.Format(@"select top 1 接口配置 from dbo.工单表配置表 where 表名 = @tableName");
            doc = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, out msg, paras));
            return doc;
        }

        /// <summary>
        /// 获取设备工单的对应的自定义接口接口类路径
        /// </summary>
        /// <param name="bizName">设备业务专有名称</param>
        /// <returns>对应的自定义接口接口类路径</returns>
        public static string GetInterfaceDocByMaintanceBiz(string bizName)
        {
            string msg = "";
            string strSql;
            string strInterDoc = "";
            // The column check guards the query, as in the other lookups. The business name is
            // only bound when the column exists.
            if (DatabaseHelper.Instance.ExistColumn("设备养护配置表", "接口配置", out msg))
            {
                List<DbPara> lstDataPara = new List<DbPara>();
                lstDataPara.Add(DbPara.New("BizName", bizName ?? ""));
                strSql = @"select 接口配置 from dbo.[设备养护配置表] 
                               where [业务名称] = @BizName";
                strInterDoc = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, lstDataPara.ToArray()));
            }

            return strInterDoc;
        }

        /// <summary>
        /// 事件创建工单的方法
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <param name="schemaList">是否保存业务表</param>
        /// <param name="operation">编辑等操作</param>
        /// <returns></returns>
        public static int WorkFlowCreate(FlowInfoPostParam param, out string errMsg, string operTable = "", List<FieldSchema> schemaList = null)
        {
            // eventID stays 0 unless the creation path saves a new event record and receives its
            // ID.
            int eventID = 0;
            errMsg = string.Empty;

            // 如果编辑操作，fieldvalue字段为空则不能生成工单（兼容业务流程表单配置无"工单编号"字段的情况）
            if (!AbleWorkFlowCreate(param))
            {
                errMsg = "该设备没有编号字段，无法编辑";
                return -1;
            }
            int resultId = WorkFlowCreateEx(out eventID, out errMsg, param, operTable, schemaList);

            // If creation succeeded and an event was created, the event ID is returned; otherwise
            // the raw result is returned. Example: resultId 1 with eventID 37 returns 37; resultId
            // 1 with eventID 0 returns 1; resultId 0 returns 0 whatever eventID holds.
            return resultId > 0 ? eventID > 0 ? eventID : resultId : resultId;
        }

        /// <summary>
        /// Vetoes only forms bound to the CIV_PATROL_ATT_REPORT table, compared case-insensitively.
        /// The form must carry both a fieldvalue entry and an operation entry. An edit ("编辑") whose
        /// fieldvalue is blank or "-" is refused. Any exception, such as a null caseInfo, table
        /// name or value list, is swallowed and the method returns true, so creation goes ahead.
        /// </summary>
        public static bool AbleWorkFlowCreate(FlowInfoPostParam param)
        {
            try
            {
                if ("CIV_PATROL_ATT_REPORT" == param.caseInfo.EventMainTable.ToUpper())
                {
                    List<TableValue> tablevalues = param.flowNodeMeta.Values;
                    // 认领时，fieldvalue可能为null
                    TableValue tableValueFieldValue = tablevalues.Find(tv => tv.FieldName.ToLower() == "fieldvalue");
                    if (tableValueFieldValue == null)
                    {
                        return false;
                    }
                    // 认领时，operation字段为'认领'
                    TableValue tableValueOperation = tablevalues.Find(tv => tv.FieldName.ToLower() == "operation");
                    if (tableValueOperation == null)
                    {
                        return false;
                    }
                    if (tableValueOperation.FieldValue == "编辑" && (string.IsNullOrWhiteSpace(tableValueFieldValue.FieldValue) || "-" == tableValueFieldValue.FieldValue))
                    {
                        return false;
                    }
                }
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// 事件创建工单的方法
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <param name="schemaList">是否保存业务表</param>
        /// <param name="operation">编辑等操作</param>
        /// <returns></returns>
        public static int WorkFlowCreateEx(out int eventID, out string errMsg, FlowInfoPostParam param, string operTable = "", List<FieldSchema> schemaList = null)
        {
            // Both out values start at their failure defaults, so any early return leaves eventID
            // 0 and a result of 0.
            eventID = 0;
            int resultId = 0;
            errMsg = string.Empty;
            //获取接口配置
            string strInterDoc = GetInterfaceDocByFlowName(param.caseInfo.FlowName);
            if (!string.IsNullOrWhiteSpace(strInterDoc))
            {
                // A configured interface can refuse creation. In that case the method returns 0
                // and errMsg holds the hook's message. Nothing has been written yet at this point.
                bool flag = Interface.BeforeCreate(strInterDoc, param, out errMsg);
                if (!flag)
                    return 0;
            }

            //创建案卷
            string username = WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;
            // These lookups run outside the try below, so a failure here, such as a UserID the
            // engine does not know, propagates to the caller instead of becoming errMsg. The
            // timestamp is taken once and reused for every row this call writes.
            string dept = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(param.caseInfo.UserID));
            string dtNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            #region

            // caseno stays "" until the engine creates the case. xy holds the numbering mode read
            // from configuration, and i holds the running counter.
            string caseno = "";
            int xy = 0;
            int i = 1;
            try
            {
                //获取移交方式
                //在serverutilities的offerTheOption方法做出相应的逻辑判断，默认是对人，或者对站点
                string handOverMode = ToolMethod.GetFlowConfigByFlowNode(param.caseInfo.FlowName, param.caseInfo.NodeName).HandOverMode;
                // Handlers are resolved in three stages. The first stage (explicit handlers plus
                // extra roles) comes from HandAddappointHandRols. If that gives nothing, the
                // second-node handlers for the submitted station are used. If that is also empty
                // and the mode is 移交默认人, the same lookup is repeated with an empty station. If no
                // handler is found after all three stages, creation fails.
                param.caseInfo.Undertakeman = HandAddappointHandRols(param, (handOverMode == "移交默认人"));
                if (string.IsNullOrEmpty(param.caseInfo.Undertakeman))
                {
                    param.caseInfo.Undertakeman = WorkFlowManageOper.WFGetSecondNodeMenByStation(param.caseInfo.FlowName, param.caseInfo.UserID.ToString(), param.caseInfo.Station, param.flowNodeMeta.Values, handOverMode == "移交默认人", param.caseInfo.Direction);
                }

                //如果按第一种方式没有找到承办人，而且页面传入了站点信息，并且配置为"移交默认人"，则进一步探测
                if (string.IsNullOrEmpty(param.caseInfo.Undertakeman) && !string.IsNullOrWhiteSpace(param.caseInfo.Station)
                    && "移交默认人" == handOverMode)
                {
                    param.caseInfo.Undertakeman = WorkFlowManageOper.WFGetSecondNodeMenByStation(param.caseInfo.FlowName, param.caseInfo.UserID.ToString(), "", param.flowNodeMeta.Values, handOverMode == "移交默认人", param.caseInfo.Direction);
                }
                if (string.IsNullOrEmpty(param.caseInfo.Undertakeman))
                {
                    throw new Exception("创建案卷失败,未设置承办人");
                }

                //----------------自定义编号规则-------------
                string strSql_o = @"select * from syscolumns where id=object_id('工单流程配置表') and name='自定义前缀'";

                // Stays "" unless the interface or the counter produces a number. It is later
                // turned into null for the engine.
                string getCaseNO = "";

                List<DbPara> lstDataPara = new List<DbPara>();
                lstDataPara.Add(DbPara.New("FlowName", param.caseInfo.FlowName));

                // 重查查询流程配置表，判断用户的自定义前缀类型
                //
                // 0: 默认
                // 1: 系统自动计算   （历史数据遗留）
                // 2: 用户自己提交   （不再使用）
                //

                strSql_o = @"select 自定义前缀 from dbo.工单流程配置表 where 流程名称 = @FlowName";
                // Reads the numbering mode per flow. The meanings of 0, 1 and 2 are listed in the
                // comment above. The mode controls which of the two numbering paths below may run.
                xy = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(strSql_o, lstDataPara.ToArray()));

                if (!string.IsNullOrWhiteSpace(strInterDoc))
                {
                    // A configured interface may supply the case number. In mode 2 a blank answer
                    // is fatal. In other modes a blank answer falls through to the counter or to
                    // no number at all.
                    getCaseNO = Interface.CreateCustormCaseNo(strInterDoc, param, out errMsg);
                    if (string.IsNullOrWhiteSpace(getCaseNO) && 2 == xy)
                    {
                        throw new Exception(string.IsNullOrWhiteSpace(errMsg) ? "自定义编码未实现，请联系系统管理员解决" : errMsg);
                    }
                }
                if (string.IsNullOrWhiteSpace(getCaseNO) && 1 == xy)
                {
                    strSql_o = @"select 编号前缀 from dbo.FLOWCTRLTBL where 流程状态 = 1 and 流程名称 = @FlowName";
                    // Reads the active flow's prefix. errMsg is passed by reference, so a failed
                    // read is visible in the condition that follows.
                    string preIx = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql_o, ref errMsg, lstDataPara.ToArray()));
                    //前缀值==""时,不报错,新建成功
                    if (preIx != "" || errMsg == "")
                    {
                        // Checks whether the flow already has a counter. When none exists the
                        // counter is started at 2. Otherwise it is incremented atomically and the
                        // old value is read back through OUTPUT.
                        strSql_o = @"select NEXTCASENO from dbo.FLOWCTRLTBL where 流程状态 = 1 and 流程名称 = @FlowName";
                        bool isNONEXTCASENO = null == DatabaseHelper.Instance.ExecuteScalar(strSql_o, ref errMsg, lstDataPara.ToArray()) ? true : false;
                        if (isNONEXTCASENO) //多数情况,没有NEXTCASENO
                        {
                            i = 1;
                            // First use: the counter starts so that this case takes number 2 (i +
                            // 1) and NEXTCASENO is stored as 2, which the next call will
                            // increment. The year column is refreshed on both paths.
                            string updateStr = string.Format(@"update dbo.FLOWCTRLTBL set NEXTCASENO='{0}', 年份='{1}' 
                                              where 流程名称=@FlowName and 流程状态 = 1", i + 1, DateTime.Now.Year);
                            DatabaseHelper.Instance.ExecuteNonQuery(updateStr, lstDataPara.ToArray());
                        }
                        else
                        {
                            // The UPDATE returns deleted.NEXTCASENO, the value before the
                            // increment. Example: the stored value is 5, the row becomes 6 and i
                            // is 5, so the case number uses 6. The number used always equals the
                            // newly stored counter.
                            string updateStr = string.Format(@"update dbo.FLOWCTRLTBL set NEXTCASENO=CAST(NEXTCASENO AS int) + 1, 年份='{0}' OUTPUT deleted.NEXTCASENO 
                                              where 流程名称=@FlowName and 流程状态 = 1", DateTime.Now.Year);
                            i = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(updateStr, ref errMsg, lstDataPara.ToArray()));
                        }
                        // Pads the counter so the prefix and counter together fill 12 characters.
                        // Example: prefix "AB" (length 2) builds the format "{0}{1:D10}", and
                        // counter 6 gives "AB0000000006". When the prefix plus digits exceeds 12
                        // characters, for instance an 8-character prefix with counter 10000, the
                        // check below throws.
                        getCaseNO = string.Format("{0}{1:D" + (12 - preIx.Length) + "}", preIx, i + 1);
                        //预计4位数, 剩下8位变动
                        if (getCaseNO.Length > 12)
                        {
                            throw new Exception("EX2001：流程编码前缀配置过长，请联系系统管理员解决");
                        }
                    }
                }

                // An empty number is passed to the engine as null rather than "".
                getCaseNO = getCaseNO == "" ? null : getCaseNO;

                // Tries creation up to three times and stops at the first non-blank case number.
                // Before each attempt any existing case that already holds the chosen number is
                // deleted, so a retry or a reused custom number does not collide with a
                // half-created case.
                for (int i_case = 0; i_case < 3; i_case++)
                {
                    // A '/' in the handler string marks the activity-prefixed form that
                    // HandAddappointHandRols produces ("activityId/userId"). The two branches pass
                    // the handler string and the submitting user's ID in opposite argument
                    // positions.
                    if (param.caseInfo.Undertakeman.Split('/').Length > 1)
                    {
                        if (!string.IsNullOrEmpty(getCaseNO))
                        {
                            WorkFlowSupport.WFDeleteOneCase(getCaseNO);
                        }
                        caseno = WorkFlowSupport.WFCreateNewCaseForCaseCenter(param.caseInfo.Direction,
                            param.caseInfo.FlowName,
                            param.caseInfo.Undertakeman,
                            param.caseInfo.UserID,
                            param.caseInfo.FlowName,
                            param.caseInfo.Opinion,
                            getCaseNO);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(getCaseNO))
                        {
                            WorkFlowSupport.WFDeleteOneCase(getCaseNO);
                        }
                        caseno = WorkFlowSupport.WFCreateNewCaseForCaseCenter(param.caseInfo.Direction,
                            param.caseInfo.FlowName,
                            param.caseInfo.UserID,
                            param.caseInfo.Undertakeman,
                            param.caseInfo.FlowName,
                            param.caseInfo.Opinion,
                            getCaseNO);
                    }
                    if (!string.IsNullOrWhiteSpace(caseno))
                    {
                        break;
                    }
                }
                // A blank result after three attempts aborts with the event code in the message.
                // Otherwise the new case number is written back into caseInfo, which every later
                // step and the After hook read.
                if (string.IsNullOrWhiteSpace(caseno))
                {
                    throw new Exception("事件编号:" + param.caseInfo.EventCode + "的单子创建案卷失败，可能是本人没有配置流程首节点操作权限");
                }
                else
                {
                    param.caseInfo.CaseNo = caseno;
                }
                List<DbPara> lstDataPara_ = new List<DbPara>();
                lstDataPara_.Add(DbPara.New("strCaseNO", caseno));
                // Loads the engine step ID of the new case, so the After hook and later sync code
                // see the step the case now sits on.
                param.caseInfo.StepID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select ID0 from [FLOWDOINGCASE] where [案件编号]=@strCaseNO", lstDataPara_.ToArray()));

                //移动端同步更新到隐藏域            
                if (schemaList != null && operTable != "")
                {
                    // IsCreate above zero means an event record is saved as well. Values 1 and 2
                    // choose how the new case number is tied back to the business data. Any other
                    // positive value saves the event only.
                    if (param.caseInfo.IsCreate > 0)
                    {
                        string evd;
                        EventInfoPostParam paramEvent = new EventInfoPostParam();
                        paramEvent.BizCode = param.caseInfo.BizCode;
                        paramEvent.TableName = param.caseInfo.EventMainTable;
                        paramEvent.EventName = param.caseInfo.EventName;
                        paramEvent.DataParam = param;

                        // Fills eventID and the generated event code evd. A result of 0 or less
                        // aborts the whole creation with the event error, even though the case
                        // already exists in the engine.
                        if (EventMethod.SaveEventData(paramEvent, out eventID, out evd, out errMsg) <= 0)//未生成编号
                        {
                            throw new Exception("事件信息提交失败" + errMsg);
                        }

                        //# 不生成事件编号暂不支持
                        if (1 == param.caseInfo.IsCreate)
                        {
                            // Adds a text column 工单编号 holding the new case number to both the
                            // schema and the submitted values. The merge into the operation table
                            // then stores the case number with the form, and the copy to the other
                            // configured tables follows.
                            param.caseInfo.EventCode = evd;
                            FieldSchema sche_caseno = new FieldSchema();
                            sche_caseno.FieldName = "工单编号";
                            sche_caseno.Type = "文本";
                            schemaList.Add(sche_caseno);
                            TableValue val_caseno = new TableValue();
                            val_caseno.FieldName = "工单编号";
                            val_caseno.FieldValue = caseno;
                            param.flowNodeMeta.Values.Add(val_caseno);
                            List<DbPara> in_lstDataPara_;
                            string sql = FlowConfigOper.GetMergeIntoSqlEventAndParams(schemaList, operTable, param, out in_lstDataPara_);
                            DatabaseHelper.Instance.ExecuteNonQuery(sql, in_lstDataPara_.ToArray());
                            Sync2OhterCase(param, schemaList);
                        }
                        else if (2 == param.caseInfo.IsCreate)
                        {
                            //AJAX配单的都有该值, 主要是依据业务表,update只依据param.flowNodeMeta.Values
                            //也就是说,与schemaList没有任何关联,万一没有配置接口,配而未保存就无法查到数据
                            param.caseInfo.EventCode = evd;
                            List<DbPara> in_lstDataPara_;
                            // The merge here targets the event main table rather than operTable.
                            // The next two steps copy the values into the case data and map event
                            // fields onto the case table.
                            string sql = FlowConfigOper.GetMergeIntoSqlEventAndParams(schemaList, paramEvent.TableName, param, out in_lstDataPara_);
                            if (!string.IsNullOrWhiteSpace(sql))
                            {
                                DatabaseHelper.Instance.ExecuteNonQuery(sql, in_lstDataPara_.ToArray());//sql不可能为""
                            }
                            List<DbPara> in_lstDataPara_1;
                            string sql_case = FlowConfigOper.SyncToCaseDataAndParams(schemaList, param, out in_lstDataPara_1);
                            if (!string.IsNullOrEmpty(sql_case))
                            {
                                DatabaseHelper.Instance.ExecuteNonQuery(sql_case, in_lstDataPara_1.ToArray());//同步到案件表
                            }

                            List<DbPara> dataParam;
                            string strSql_Event = SyncEvent2CaseAndParams(schemaList, param.caseInfo.EventMainTable, operTable, param, out dataParam);
                            if (!string.IsNullOrEmpty(strSql_Event))
                            {
                                DatabaseHelper.Instance.ExecuteNonQuery(strSql_Event, dataParam.ToArray());//同步到案件表
                            }

                            lstDataPara_.Clear();
                            lstDataPara_.Add(DbPara.New("FlowName", param.caseInfo.FlowName));
                            lstDataPara_.Add(DbPara.New("NodeName", param.caseInfo.NodeName));
                            //serverUtilities模式下，事件表与上报表一致
                            string strSql_report = @"select 表名 from 工单流程节点配置表 where 流程名称 = @FlowName and 节点名称 = @NodeName and 操作类型 = '上报'";
                            // Only when the reporting node of this flow is configured on the event
                            // main table itself, and that table has a 工单编号 column, is the case
                            // number written directly onto the event row keyed by its event code.
                            string in_strSql = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql_report, lstDataPara_.ToArray()));
                            if (in_strSql == param.caseInfo.EventMainTable)
                            {
                                if (DatabaseHelper.Instance.ExistColumn(param.caseInfo.EventMainTable, "工单编号", out errMsg))
                                {
                                    // The table name is put into the SQL text, so it is first
                                    // confirmed as an existing database object. An unknown name
                                    // aborts creation.
                                    if (!IsExistingTable(param.caseInfo.EventMainTable))
                                    {
                                        throw new Exception("表不存在:" + param.caseInfo.EventMainTable);
                                    }
                                    lstDataPara_.Clear();
                                    string strSql = string.Format(@"update {0} set 工单编号=@CaseNo where 事件编号=@EventCode", param.caseInfo.EventMainTable);
                                    lstDataPara_.Add(DbPara.New("CaseNo", caseno));
                                    lstDataPara_.Add(DbPara.New("EventCode", param.caseInfo.EventCode));
                                    DatabaseHelper.Instance.ExecuteNonQuery(strSql, lstDataPara_.ToArray());
                                }
                            }
                            Sync2OhterCase(param, schemaList);

                        }
                    }
                    else//是否生成唯一事件编号 问题项，只记录工单编号
                    {
                        // With no event created, only the case number is recorded. When the
                        // operation table is the event table, 工单编号 is added to the schema and the
                        // values only if it is missing, so a form that already carries it is not
                        // given a duplicate column.
                        if (operTable == param.caseInfo.EventMainTable)//newtable
                        {
                            int ix = schemaList.FindIndex(schemaItem => schemaItem.FieldName == "工单编号");
                            if (-1 == ix)
                            {
                                FieldSchema sche_caseno = new FieldSchema();
                                sche_caseno.FieldName = "工单编号";
                                sche_caseno.Type = "文本";
                                schemaList.Add(sche_caseno);
                            }
                            ix = param.flowNodeMeta.Values.FindIndex(valueItem => valueItem.FieldName == "工单编号");
                            if (-1 == ix)
                            {
                                TableValue val_caseno = new TableValue();
                                val_caseno.FieldName = "工单编号";
                                val_caseno.FieldValue = caseno;
                                param.flowNodeMeta.Values.Add(val_caseno);
                            }
                            List<DbPara> in_lstDataPara_;
                            string sql = FlowConfigOper.GetMergeIntoSqlEventAndParams(schemaList, operTable, param, out in_lstDataPara_);
                            DatabaseHelper.Instance.ExecuteNonQuery(sql, in_lstDataPara_.ToArray());
                        }
                        else
                        {
                            List<DbPara> in_lstDataPara_;
                            // Otherwise the form is merged into its own table, pushed into the
                            // event data when the sync SQL is non-empty, and mapped onto the case
                            // table.
                            string strSql = FlowConfigOper.GetMergeIntoSqlAndParams(schemaList, operTable, param, out in_lstDataPara_);
                            DatabaseHelper.Instance.ExecuteNonQuery(strSql, in_lstDataPara_.ToArray());
                            List<DbPara> in_lstDataPara_1;
                            string strSql_event = FlowConfigOper.SyncToEventDataAndParams(schemaList, param, out in_lstDataPara_1);
                            if (!string.IsNullOrEmpty(strSql_event)) DatabaseHelper.Instance.ExecuteNonQuery(strSql_event, in_lstDataPara_1.ToArray());
                            List<DbPara> dataParam;
                            // tempParam shares caseInfo but not the submitted flowNodeMeta, so the
                            // event-to-case mapping does not reuse the values just merged into
                            // operTable.
                            FlowInfoPostParam tempParam = new FlowInfoPostParam();
                            tempParam.caseInfo = param.caseInfo;
                            string strSql_Event = SyncEvent2CaseAndParams(schemaList, param.caseInfo.EventMainTable, operTable, tempParam, out dataParam);
                            if (!string.IsNullOrEmpty(strSql_Event))
                            {
                                DatabaseHelper.Instance.ExecuteNonQuery(strSql_Event, dataParam.ToArray());//同步到案件表
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the creation block ends here with result 0 and the exception
                // message. The engine case may already exist, because the engine calls are not
                // part of the transaction opened below.
                errMsg = ex.Message;
                return 0;
            }

            #endregion
            //创建了流程，将承办意见赋值给承办者name||id, id从流程引擎自带表中drop出来，id，name必须一致
            using (DbConnection conn = DatabaseHelper.Instance.DefaultConnection)
            {
                // One connection, one transaction and one command serve all four statements below.
                // Parameters are added cumulatively and never cleared, so later statements rely on
                // ones added earlier: the event-table UPDATE uses @Opinion, @STime and @EventCode
                // from the first two statements. Removing or reordering those additions breaks
                // later statements.
                conn.Open();
                DbCommand cmd = conn.CreateCommand();

                DbTransaction trans = conn.BeginTransaction();
                cmd.Transaction = trans;
                // Each statement may run for up to 180 seconds before the command times out.
                cmd.CommandTimeout = 180;
                try
                {
                    // Stores the submitted opinion on the engine's in-progress row for the new
                    // case.
                    cmd.CommandText = "update FlowDoingCase set 承办意见 = @Opinion where 案件编号 = @StrCaseNO";
                    cmd.Parameters.Add(new SqlParameter("@Opinion", param.caseInfo.Opinion));
                    cmd.Parameters.Add(new SqlParameter("@StrCaseNO", caseno));
                    cmd.ExecuteNonQuery();

                    string sqlFormat = @"INSERT INTO [工单流程状态表] (事件编号,工单编号,事件名称,流程名称,开始时间,是否结束,更新状态,更新时间) 
                    VALUES ('{0}','{1}','{2}','{3}','{4}',{5},'已发','{4}');Select @@IDENTITY;";
                    // Opens the status row as not finished, with update state 已发. The start time
                    // and the update time are both set to the single timestamp taken earlier.
                    sqlFormat = @"INSERT INTO [工单流程状态表] (事件编号,工单编号,事件名称,流程名称,开始时间,是否结束,更新状态,更新时间) 
                                   VALUES (@EventCode,@CaseNo,@EventName,@FlowName,@STime,@Over,'已发',@UTime);Select @@IDENTITY;";
                    cmd.CommandText = sqlFormat;
                    cmd.Parameters.Add(new SqlParameter("@EventCode", param.caseInfo.EventCode));
                    cmd.Parameters.Add(new SqlParameter("@CaseNo", param.caseInfo.CaseNo));
                    cmd.Parameters.Add(new SqlParameter("@EventName", param.caseInfo.EventName));
                    cmd.Parameters.Add(new SqlParameter("@FlowName", param.caseInfo.FlowName));
                    cmd.Parameters.Add(new SqlParameter("@STime", dtNow));
                    cmd.Parameters.Add(new SqlParameter("@Over", '0'));
                    cmd.Parameters.Add(new SqlParameter("@UTime", dtNow));
                    cmd.ExecuteNonQuery();

                    //更新流程状态为"处理中"
                    if (!IsExistingTable(param.caseInfo.EventMainTable))
                    {
                        throw new Exception("表不存在:" + param.caseInfo.EventMainTable);
                    }
                    // The event table name is checked above and then put into the SQL text. The
                    // event status becomes 处理中, and the opinion is recorded as its update state.
                    cmd.CommandText = string.Format("UPDATE {0} set 事件状态='处理中',更新状态=@Opinion,更新时间=@STime where 事件编号=@EventCode", param.caseInfo.EventMainTable);
                    cmd.ExecuteNonQuery();

                    string sqlFormat1 = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) 
                                                    VALUES (@CaseNo,@FlowName,@NodeName,@FX,@UserName,@Dept,@STime,@TP,@LY,@MS,@FJ)";

                    cmd.Parameters.Add(new SqlParameter("@NodeName", param.caseInfo.NodeName));
                    // The direction is always recorded as 1, meaning forward, for creation.
                    cmd.Parameters.Add(new SqlParameter("@FX", 1));  //0返回上一步1前进
                    cmd.Parameters.Add(new SqlParameter("@UserName", username));
                    cmd.Parameters.Add(new SqlParameter("@Dept", dept));
                    cmd.Parameters.Add(new SqlParameter("@MS", param.caseInfo.Opinion));

                    if (schemaList != null)
                    {
                        // When a schema was supplied, the picture, audio and attachment values
                        // come from the submitted form. Otherwise the three fields are stored as
                        // empty strings. Either way the dictionary must contain all three keys, or
                        // the lookup throws and the transaction rolls back.
                        Dictionary<string, string> attachments = FlowConfigOper.GetAttachmentsFromSchema(param);
                        cmd.Parameters.Add(new SqlParameter("@TP", attachments["图片"]));
                        cmd.Parameters.Add(new SqlParameter("@LY", attachments["录音"]));
                        cmd.Parameters.Add(new SqlParameter("@FJ", attachments["附件"]));
                        cmd.CommandText = string.Format(sqlFormat1,
                            param.caseInfo.CaseNo, param.caseInfo.FlowName,
                            param.caseInfo.NodeName, 1, username, dept, dtNow,
                            attachments["图片"],
                            attachments["录音"],
                            param.caseInfo.Opinion,
                            attachments["附件"]);
                    }
                    else
                    {
                        cmd.CommandText = string.Format(sqlFormat1, param.caseInfo.CaseNo, param.caseInfo.FlowName,
                            param.caseInfo.NodeName, 1, username, dept, dtNow, "", "", param.caseInfo.Opinion, "");
                        cmd.Parameters.Add(new SqlParameter("@TP", ""));
                        cmd.Parameters.Add(new SqlParameter("@LY", ""));
                        cmd.Parameters.Add(new SqlParameter("@FJ", ""));
                    }

                    // The formatted text assigned in either branch above is replaced here. The
                    // statement that runs is the parameterized INSERT, bound to the @ parameters
                    // added so far.
                    cmd.CommandText = sqlFormat1;
                    // The INSERT's row count, normally 1, becomes the method result, so a
                    // successful creation returns a positive value.
                    resultId = cmd.ExecuteNonQuery();
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Undoes the opinion update, the status row, the event status and the history
                    // row together. The engine case created earlier is not removed here.
                    trans.Rollback();
                    errMsg = ex.Message;
                    return 0;
                }
                finally
                {
                    conn.Close();
                }
            }

            try
            {
                // Runs after the commit. An exception in the hook is logged but not reported to
                // the caller, so the creation still counts as successful.
                if (!string.IsNullOrWhiteSpace(strInterDoc)) Interface.AfterCreate(strInterDoc, param);
            }
            catch (Exception exInterface)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now,
                                                    "AfterCreate", "PostFlowNodeData", 1.0,
                                                    "AfterCreate调用抛错", exInterface.Message,
                                                    DBTool.GetClientIP());
            }
            return resultId;
        }

        private static bool IsExistingTable(string tableName)
        {
            // A blank name counts as missing, so callers that throw on a missing table also refuse
            // an empty EventMainTable.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return false;
            }
            List<DbPara> paras = new List<DbPara>();
            paras.Add(DbPara.New("TableName", tableName));
            // object_id returns NULL for an unknown name. Both null and DBNull are treated as "not
            // found".
            object id = DatabaseHelper.Instance.ExecuteScalar("select object_id(@TableName)", paras.ToArray());
            return id != null && id != DBNull.Value;
        }

        //查询表配置
        public static string SyncEvent2Case(List<FieldSchema> schemaList,
            string eventMainTable, string caseTable, FlowInfoPostParam param)
        {
            // Returns "" when the event table has no field configuration.
            DataTable dt = ToolMethod.DTTableFieldConfigQuery(eventMainTable, "");
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            // Keeps only the configured event fields that also appear by name in the submitted
            // schema. Each lookup scans schemaList, so the cost grows with both list lengths.
            List<FieldSchema> eventSchemaList = new List<FieldSchema>();
            foreach (DataRow dr in dt.Rows)
            {
                FieldSchema schemaItem = FlowConfigOper.GetFieldSchemaByDataRow(dr, 0);
                if (schemaList.Find(item => (item.FieldName == schemaItem.FieldName)) == null)//这里查多个字段，慢
                {                    
                    continue;
                }
                eventSchemaList.Add(schemaItem);
            }

            // When the form carried no values, the method loads the event row by event code and
            // appends all of its columns to param.flowNodeMeta.Values. This changes the caller's
            // param object. A missing table, no row or more than one row all give "".
            if (param.flowNodeMeta.Values == null || param.flowNodeMeta.Values.Count == 0)//认领时有数据,这种措施在create工单时不科学
            {
                List<DbPara> lstDataPara_ = new List<DbPara>();
                lstDataPara_.Add(DbPara.New("EventCode", param.caseInfo.EventCode ?? ""));
                if (!IsExistingTable(eventMainTable))
                {
                    return "";
                }
                // The table name is put into the SQL text only after IsExistingTable has confirmed
                // it.
                string strSql = "select * from " + eventMainTable + " where 事件编号=@EventCode";
                DataTable dtTemp = DatabaseHelper.Instance.ExecuteDataTable(strSql, lstDataPara_.ToArray());
                if (dtTemp == null || dtTemp.Rows.Count != 1)
                {
                    return "";
                }
                if (param.flowNodeMeta.Values == null)
                {
                    param.flowNodeMeta.Values = new List<TableValue>();
                }
                DataRow drTemp = dtTemp.Rows[0];
                foreach (DataColumn dataColumn in dtTemp.Columns)
                {
                    TableValue valueItem = new TableValue();
                    valueItem.FieldName = dataColumn.ColumnName;
                    valueItem.FieldValue = DBTool.ToString(drTemp[dataColumn.ColumnName]);
                    param.flowNodeMeta.Values.Add(valueItem);
                }
            }

            // Builds the final SQL from the filtered schema and the values, now filled.
            return FlowConfigOper.SyncToCaseDataV2(eventSchemaList, caseTable, param);

        }

        /// <summary>
        /// Works the same way as SyncEvent2Case, but returns the statement's parameters through
        /// dbParas. dbParas is set to an empty list first, so it is never null even on the early ""
        /// returns.
        /// </summary>
        public static string SyncEvent2CaseAndParams(List<FieldSchema> schemaList,
            string eventMainTable, string caseTable, FlowInfoPostParam param, out List<DbPara> dbParas)
        {
            dbParas = new List<DbPara>();
            DataTable dt = ToolMethod.DTTableFieldConfigQuery(eventMainTable, "");
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            List<FieldSchema> eventSchemaList = new List<FieldSchema>();
            foreach (DataRow dr in dt.Rows)
            {
                FieldSchema schemaItem = FlowConfigOper.GetFieldSchemaByDataRow(dr, 0);
                if (schemaList.Find(item => (item.FieldName == schemaItem.FieldName)) == null)//这里查多个字段，慢
                {
                    continue;
                }
                eventSchemaList.Add(schemaItem);
            }

            // As in SyncEvent2Case, an empty value list is filled from the single matching event
            // row, and the caller's param object is changed.
            if (param.flowNodeMeta.Values == null || param.flowNodeMeta.Values.Count == 0)//认领时有数据,这种措施在create工单时不科学
            {
                List<DbPara> lstDataPara_ = new List<DbPara>();
                lstDataPara_.Add(DbPara.New("EventCode", param.caseInfo.EventCode));
                if (!IsExistingTable(eventMainTable))
                {
                    return "";
                }
                string strSql = "select * from " + eventMainTable + " where 事件编号=@EventCode";
                DataTable dtTemp = DatabaseHelper.Instance.ExecuteDataTable(strSql, lstDataPara_.ToArray());
                if (dtTemp == null || dtTemp.Rows.Count != 1)
                {
                    return "";
                }
                if (param.flowNodeMeta.Values == null)
                {
                    param.flowNodeMeta.Values = new List<TableValue>();
                }
                DataRow drTemp = dtTemp.Rows[0];
                foreach (DataColumn dataColumn in dtTemp.Columns)
                {
                    TableValue valueItem = new TableValue();
                    valueItem.FieldName = dataColumn.ColumnName;
                    valueItem.FieldValue = DBTool.ToString(drTemp[dataColumn.ColumnName]);
                    param.flowNodeMeta.Values.Add(valueItem);
                }
            }
            // The SQL and parameters come from the parameterized builder. Callers run the
            // statement only when it is non-empty.
            return FlowConfigOper.SyncToCaseDataV2AndParams(eventSchemaList, caseTable, param, out dbParas);

        }

        /// <summary>
        /// Copies form values into the other tables configured for the flow. Only fields marked
        /// IsSync 2 that exist as columns in each target table are copied.
        /// </summary>
        public static void Sync2OhterCase(FlowInfoPostParam param, List<FieldSchema> schemaList)
        {
            List<DbPara> lstDataPara_ = new List<DbPara>();
            lstDataPara_.Add(DbPara.New("FlowName", param.caseInfo.FlowName));
            lstDataPara_.Add(DbPara.New("EventTable", param.caseInfo.EventMainTable));
            //case2没有FlowName判断，直接配置字段映射，参考验收的整改工单
            string strSql = @"select distinct [表名], [节点名称] from 工单流程节点配置表 where [流程名称]=@FlowName and 表名<>@EventTable";
            // Lists the distinct table/node pairs configured for the flow, excluding the event
            // table. No rows means nothing to copy and the method does nothing.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, lstDataPara_.ToArray());
            if (dt == null || dt.Rows.Count == 0)//strSql可能无结果
            {
                //改变接口形式，不抛，直接处理
            }
            else
            {
                //不仅仅是不会有其他节点，而是自定义表都没有，但是有核查工作分派、核查情况登记、核查全过程记录。。
                if (dt.DefaultView.ToTable(true, "表名").Rows.Count == 1)
                {
                    // If every configured node uses the same table, the method stops here.
                    // Example: rows (T1, 节点A) and (T1, 节点B) give one distinct table, so nothing is
                    // copied.
                    return;
                }
                //否则向全部继承节点插入，内部继承缺失，而inherittable表中始终需要配置简单认领表单，除非不统计任务
                string temp = "";
                // Finds the configured node matching the current node name. That name seeds
                // alreadySync, the list of table names that have been handled, so a table whose
                // name equals the current node name is skipped.
                foreach (DataRow dr in dt.Rows)
                {
                    string tempnodename = DBTool.ToString(dr["节点名称"]);
                    if (param.caseInfo.NodeName == tempnodename)
                    {
                        temp = tempnodename;
                        break;
                    }
                }
                List<string> alreadySync = new List<string>();
                if (!string.IsNullOrWhiteSpace(temp))
                {
                    alreadySync.Add(temp);
                }
                // Each distinct table is merged at most once. Example: rows (T2, 节点B) and (T2,
                // 节点C) merge into T2 only on the first row.
                foreach (DataRow dr in dt.Rows)
                {
                    string temp_ = DBTool.ToString(dr["表名"]);
                    if (alreadySync.Contains(temp_))
                    {
                        continue;
                    }
                    alreadySync.Add(temp_);
                    List<DbPara> lstTablePara = new List<DbPara>();
                    lstTablePara.Add(DbPara.New("TableName", temp_));
                    // Reads the target table's column names so the schema can be intersected with
                    // them. An unknown table yields no columns and is skipped.
                    string strSql1 = @"select syscolumns.name from syscolumns where id=object_id(@TableName)";
                    DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(strSql1, lstTablePara.ToArray());
                    List<FieldSchema> schemaList1 = new List<FieldSchema>();
                    //此处只能是计算交集，先取得流程引擎有没的字段，而不是遍历子流程引擎
                    for (int i = 0; i < schemaList.Count; i++)
                    {
                        FieldSchema schemaItem = schemaList[i];
                        bool exist = false;
                        if (dt1 != null)
                        {
                            // The field name goes into a DataTable filter expression wrapped in
                            // single quotes.
                            DataRow[] drT = dt1.Select("name='" + schemaItem.FieldName + @"'");
                            exist = (drT != null && drT.Length > 0);
                        }
                        // The non-short-circuit & evaluates both sides. A field must be marked
                        // IsSync 2 and exist in the target table to be copied.
                        if (schemaItem.IsSync == 2 & exist)
                        {
                            schemaList1.Add(schemaItem);
                        }
                    }
                    // A table that shares no sync-marked field gets no statement.
                    if (schemaList1.Count == 0)
                    {
                        continue;
                    }
                    List<DbPara> in_lstDataPara_;
                    // Each table gets its own merge, bound to the same param values. An empty
                    // statement is skipped.
                    string strSql2 = FlowConfigOper.GetMergeIntoSqlAndParams(schemaList1, temp_, param, out in_lstDataPara_);
                    if (!string.IsNullOrWhiteSpace(strSql2))
                    {
                        DatabaseHelper.Instance.ExecuteNonQuery(strSql2, in_lstDataPara_.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// 处理选择其他角色处理
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private static string HandAddappointHandRols(FlowInfoPostParam param, bool handOverDefault = false)
        {
            // Every path, including the catch, returns the current value of this local. An
            // exception after it has been changed returns the partly built string.
            string undertakeman = param.caseInfo.Undertakeman;
            try
            {
                //是否选择其他角色处理参数,system/undefined/null均传入忽略
                if (string.IsNullOrEmpty(param.caseInfo.AddappointHandRols) || param.caseInfo.AddappointHandRols.ToLower().Equals("undefined") || param.caseInfo.AddappointHandRols.ToLower().Equals("null"))
                {
                    // With no extra roles requested, where null, "undefined" and "null" count as
                    // none, the submitted handlers are returned unchanged, possibly empty.
                    return undertakeman;
                }
                if (string.IsNullOrEmpty(undertakeman))
                {
                    // With no explicit handlers, the node type chooses the lookup. Type 1 resolves
                    // the second-node handlers for the flow and station. Type 0 resolves handover
                    // targets from the current step. Any other type leaves the string empty, and
                    // the method then returns it.
                    int flowNodeType = GetFlowNodeType(param.caseInfo.FlowName, param.caseInfo.NodeName);
                    if (flowNodeType == 1)
                    {
                        undertakeman = WorkFlowManageOper.WFGetSecondNodeMenByStation(param.caseInfo.FlowName, param.caseInfo.UserID.ToString(), param.caseInfo.Station, param.flowNodeMeta.Values, handOverDefault, param.caseInfo.Direction);
                    }
                    if (flowNodeType == 0)
                    {
                        undertakeman = WorkFlowManageOper.GetHandoverMen(param.caseInfo.StepID, param.caseInfo.Direction, param.caseInfo.Station, handOverDefault);
                    }
                }
                if (string.IsNullOrEmpty(undertakeman))
                {
                    return undertakeman;
                }
                //在原承办人都增加活动id
                if (undertakeman.Split('/').Length <= 1)
                {
                    // Only handler strings without '/' are prefixed with an activity ID. An
                    // unknown flow, no first activity or no next activity leaves them unprefixed.
                    int flowId = CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName(param.caseInfo.FlowName);
                    if (flowId <= 0)
                    {
                        return undertakeman;
                    }
                    // 获取第一个节点
                    long firstActiveId = CityWorkFlow.Module.WorkFlowSupport.GetFirstActiveIDByFlowID(flowId);
                    if (firstActiveId <= 0)
                    {
                        return undertakeman;
                    }
                    // 取得下一步节点
                    MwFlowNode[] nodes = FlowManage.GetNextActives(firstActiveId);
                    if (nodes == null || nodes.Length == 0)
                    {
                        return undertakeman;
                    }
                    // The first next activity after the start node is used for every handler.
                    int nextId = nodes[0].ID;
                    // Example: handlers "12,15" with next activity 88 become "88/12,88/15".
                    string[] undertakers = undertakeman.Split(',');
                    List<string> idChangeUndertakers = new List<string>();
                    foreach (string undertaker in undertakers)
                    {
                        idChangeUndertakers.Add(nextId + "/" + undertaker);//后边是userid
                    }
                    if (idChangeUndertakers.Count > 0)
                    {
                        undertakeman = string.Join(",", idChangeUndertakers);
                    }
                }
                // Adds the handlers that belong to the requested extra roles at the station. An
                // empty answer leaves the string as it is.
                string missedUndertakeman = WorkFlowManageOper.WFGetSecondNodeMenByStationAndRole(param.caseInfo.FlowName, param.caseInfo.UserID.ToString(), param.caseInfo.Station, param.caseInfo.AddappointHandRols);
                if (string.IsNullOrEmpty(missedUndertakeman))
                {
                    return undertakeman;
                }
                string[] uns = missedUndertakeman.Split(',');
                List<string> needAppendundertakeman = new List<string>();
                foreach (string un in uns)
                {
                    // A candidate is skipped when its text already appears anywhere in the handler
                    // string, so an exact entry is never repeated.
                    if (!undertakeman.Contains(un))
                        needAppendundertakeman.Add(un);
                }
                if (needAppendundertakeman.Count > 0)
                {
                    // Example: "88/12" with missing handlers "88/20,88/21" becomes
                    // "88/12,88/20,88/21".
                    undertakeman = undertakeman + "," + string.Join(",", needAppendundertakeman);
                }
                return undertakeman;
            }
            catch
            {
                return undertakeman;
            }
        }

        /// <summary>
        /// 工单移交
        /// </summary>
        /// <param name="param">工单移交信息</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public static int WorkFlowHandover(FlowInfoPostParam param, out string statusCode, out string errMsg, string operTable = "", List<FieldSchema> schemaList = null)
        {
            // resultInt is overwritten by the later statements. The method finally returns the row
            // count of the status-table update.
            int resultInt = 0;
            errMsg = string.Empty;
            statusCode = StatusCode.Code0000;//暂未使用到

            // With a schema and an operation table, the node form is saved first. Any result other
            // than 1 aborts with Code1003 before the engine is touched.
            if (schemaList != null && operTable != "")
            {
                // 这里是针对type=9的数据保存
                // 即   3 1 2样式 （非工单建立）
                FlowConfigOper foc = new FlowConfigOper();
                resultInt = foc.SaveFlowNodeData(param, out statusCode, out errMsg);
                if (resultInt != 1)
                {
                    statusCode = StatusCode.Code1003;
                    errMsg = "EX1003：流程处理信息保存失败[" + errMsg + "]";
                    return 0;
                }
            }

            //获取接口配置
            string strInterDoc = GetInterfaceDocByFlowName(param.caseInfo.FlowName);
            if (!string.IsNullOrWhiteSpace(strInterDoc))
            {
                // A configured interface can veto the handover. The caller then gets Code3001 and
                // the hook's errMsg.
                bool flag = Interface.BeforeHandover(strInterDoc, param, out errMsg);
                if (!flag)
                {
                    statusCode = StatusCode.Code3001;
                    return 0;
                }
            }

            //案件移交
            string username = WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;
            // As in creation, these lookups run before the try, so their exceptions reach the
            // caller directly.
            string dept = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(param.caseInfo.UserID));
            string dtNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // The statements below share one transaction and one command with cumulative
            // parameters. The later status UPDATE depends on @CaseNo, which is added on both
            // Direction branches.
            using (DbConnection conn = DatabaseHelper.Instance.DefaultConnection)
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();

                DbTransaction trans = conn.BeginTransaction();
                cmd.Transaction = trans;
                cmd.CommandTimeout = 180;
                try
                {
                    if (param.caseInfo == null)
                    {
                        return 0;
                    }

                    //修正活动ID，优先案件编号+userid
                    if (!string.IsNullOrWhiteSpace(param.caseInfo.CaseNo) && param.caseInfo.StepID <= 0)
                    {
                        //一个案卷编号下有多个活动ID, 而案卷编号+用户ID始终为同一活动ID,与AppService中WFGetActiveState条件基本一致,除部分方法.但该方法返回了敏感的stepid
                        string strId = @"select max(ID0) from [FLOWDOINGCASE] 
                                          where [案件编号]=@CaseNo";
                        // When only the case number is known, the step is taken as the highest ID0
                        // in progress for that case, narrowed to the submitting user when UserID
                        // is positive.
                        List<DbPara> lstDataPara = new List<DbPara>();
                        lstDataPara.Add(DbPara.New("CaseNo", param.caseInfo.CaseNo));
                        if (param.caseInfo.UserID > 0)
                        {
                            strId = strId + " and [承办人ID]=@UserId";
                            lstDataPara.Add(DbPara.New("UserId", param.caseInfo.UserID));
                        }
                        param.caseInfo.StepID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(strId, lstDataPara.ToArray()));
                    }

                    // Without a resolvable step the method returns 0 with no message. At this
                    // point nothing has run on the transaction, and the finally closes the
                    // connection.
                    if (param.caseInfo.StepID <= 0)
                    {
                        return 0;
                    }

                    //上报时
                    if (param.caseInfo.Direction >= 0)
                    {
                        //获取移交方式
                        //在serverutilities的offerTheOption方法做出相应的逻辑判断，默认是对人，或者对站点
                        string handOverMode = ToolMethod.GetFlowConfigByFlowNode(param.caseInfo.FlowName, param.caseInfo.NodeName).HandOverMode;
                        // For a forward or neutral direction, the handlers are resolved with the
                        // same three stages as creation, but the fallbacks use GetHandoverMen on
                        // the current step. If all stages are empty, the method throws and rolls
                        // back.
                        param.caseInfo.Undertakeman = HandAddappointHandRols(param, (handOverMode == "移交默认人"));
                        if (string.IsNullOrEmpty(param.caseInfo.Undertakeman))
                        {
                            param.caseInfo.Undertakeman = WorkFlowManageOper.GetHandoverMen(param.caseInfo.StepID, param.caseInfo.Direction, param.caseInfo.Station, handOverMode == "移交默认人");
                        }

                        //如果按第一种方式没有找到承办人，而且页面传入了站点信息，并且配置为"移交默认人"，则进一步探测
                        if (string.IsNullOrEmpty(param.caseInfo.Undertakeman) && !string.IsNullOrWhiteSpace(param.caseInfo.Station)
                            && "移交默认人" == handOverMode)
                        {
                            param.caseInfo.Undertakeman = WorkFlowManageOper.GetHandoverMen(param.caseInfo.StepID, param.caseInfo.Direction, "", handOverMode == "移交默认人");
                        }
                        if (string.IsNullOrEmpty(param.caseInfo.Undertakeman))
                        {
                            throw new Exception("创建案卷失败,未设置承办人");
                        }

                        // The engine reports failure as a non-empty message. That message is
                        // logged with the step, handlers, direction and opinion, and then thrown
                        // so the transaction rolls back.
                        errMsg = WorkFlowSupport.WFCaseHandOver(param.caseInfo.StepID, param.caseInfo.Undertakeman, param.caseInfo.Direction, param.caseInfo.Opinion);

                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            CityServer.LogManager.Logger.Append(DateTime.Now,
                                                                "WFCaseHandOver", "WFCaseHandOver", 1.0,
                                                                "err", errMsg + "[StepID:" + param.caseInfo.StepID +
                                                                " Undertakeman:" + param.caseInfo.Undertakeman +
                                                                " Direction:" + param.caseInfo.Direction +
                                                                " Opinion:" + param.caseInfo.Opinion + "]",
                                                                DBTool.GetClientIP());
                            throw new Exception(errMsg);
                        }
                        // Writes the opinion onto the in-progress rows created from this step,
                        // found through LANDFLOWGLOB entries whose PRESTEP is the current step. A
                        // null opinion is stored as DB NULL.
                        string s = @"update FlowDoingCase set 承办意见 = @Opinion
                                  where 案件编号 = @CaseNo 
                                  and ID0 in 
                                 (
                                    select ID0 from [LANDFLOWGLOB] 
                                    where 案件编号 = @CaseNo 
                                    and PRESTEP=@PRESTEP
                                  )";
                        cmd.CommandText = s;
                        cmd.Parameters.Add(new SqlParameter("@Opinion", (object)param.caseInfo.Opinion ?? DBNull.Value));
                        cmd.Parameters.Add(new SqlParameter("@CaseNo", param.caseInfo.CaseNo));
                        cmd.Parameters.Add(new SqlParameter("@PRESTEP", param.caseInfo.StepID));
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // For a backward direction no engine handover runs here. Only @CaseNo is
                        // added, because the later INSERT and the status update need it.
                        cmd.Parameters.Add(new SqlParameter("@CaseNo", param.caseInfo.CaseNo));
                    }


                    string sqlFormat = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) VALUES ('{0}','{1}','{2}',{3},'{4}','{5}','{6}','{7}','{8}','{9}','{10}')";
                    sqlFormat = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) 
                                                    VALUES (@CaseNo,@FlowName,@NodeName,@FX,@UserName,@Dept,@STime,@TP,@LY,@MS,@FJ)";
                    // These parameters are added for every direction. @EventCode is read by the
                    // event-table update below, and a null opinion is recorded as "".
                    cmd.Parameters.Add(new SqlParameter("@EventCode", param.caseInfo.EventCode));
                    cmd.Parameters.Add(new SqlParameter("@EventName", param.caseInfo.EventName));
                    cmd.Parameters.Add(new SqlParameter("@FlowName", param.caseInfo.FlowName));
                    cmd.Parameters.Add(new SqlParameter("@STime", dtNow));
                    cmd.Parameters.Add(new SqlParameter("@NodeName", param.caseInfo.NodeName));
                    cmd.Parameters.Add(new SqlParameter("@FX", 1));  //0返回上一步1前进
                    cmd.Parameters.Add(new SqlParameter("@UserName", username));
                    cmd.Parameters.Add(new SqlParameter("@Dept", dept));
                    cmd.Parameters.Add(new SqlParameter("@MS", param.caseInfo.Opinion ?? ""));

                    if (schemaList != null)
                    {
                        Dictionary<string, string> attachments = FlowConfigOper.GetAttachmentsFromSchema(param);
                        cmd.Parameters.Add(new SqlParameter("@TP", attachments["图片"]));
                        cmd.Parameters.Add(new SqlParameter("@LY", attachments["录音"]));
                        cmd.Parameters.Add(new SqlParameter("@FJ", attachments["附件"]));
                        cmd.CommandText = string.Format(sqlFormat,
                            param.caseInfo.CaseNo, param.caseInfo.FlowName,
                            param.caseInfo.NodeName, 1, username, dept, dtNow,
                            attachments["图片"],
                            attachments["录音"],
                            param.caseInfo.Opinion,
                            attachments["附件"]);
                    }
                    else
                    {
                        cmd.CommandText = string.Format(sqlFormat, param.caseInfo.CaseNo, param.caseInfo.FlowName,
                            param.caseInfo.NodeName, 1, username, dept, dtNow, "", "", param.caseInfo.Opinion, "");
                        cmd.Parameters.Add(new SqlParameter("@TP", ""));
                        cmd.Parameters.Add(new SqlParameter("@LY", ""));
                        cmd.Parameters.Add(new SqlParameter("@FJ", ""));
                    }

                    // As in creation, the parameterized INSERT replaces the formatted text
                    // assigned in the branches above.
                    cmd.CommandText = sqlFormat;
                    resultInt = cmd.ExecuteNonQuery();

                    //非撤销
                    cmd.CommandText = "update [工单流程状态表] set [是否结束]=0 where [工单编号]=@CaseNo";
                    // Marks the case as not finished. The row count here becomes resultInt, so a
                    // case without a status row returns 0 even though the handover went through.
                    resultInt = cmd.ExecuteNonQuery();

                    //更新流程状态为"处理中"
                    if (!string.IsNullOrWhiteSpace(param.caseInfo.EventMainTable))
                    {
                        // The event table is updated only when a name is given. A given name that
                        // is not an existing table aborts and rolls back.
                        if (!IsExistingTable(param.caseInfo.EventMainTable))
                        {
                            throw new Exception("表不存在:" + param.caseInfo.EventMainTable);
                        }
                        cmd.CommandText = @"UPDATE " + param.caseInfo.EventMainTable
                             + " set 事件状态='处理中' where 事件编号=@EventCode";
                        cmd.ExecuteNonQuery();
                    }

                    trans.Commit();

                    // Copies to the other tables only for cases without event creation, and only
                    // after the commit. A failure there is logged and does not undo the handover.
                    if (param.caseInfo.IsCreate == 0)
                    {
                        try
                        {
                            Sync2OhterCase(param, schemaList);
                        }
                        catch (Exception exSync)
                        {
                            CityServer.LogManager.Logger.Append(DateTime.Now,
                                                                "Sync2OhterCase", "WorkFlowHandover", 1.0,
                                                                "Sync2OhterCase调用抛错", exSync.Message,
                                                                DBTool.GetClientIP());
                        }
                    }
                }
                catch (Exception ex)
                {
                    trans.Rollback();
                    errMsg = ex.Message;
                    return 0;
                }
                finally
                {
                    conn.Close();
                }
            }

            try
            {
                // Runs after the database work commits. Exceptions are logged and the result stays
                // unchanged.
                if (!string.IsNullOrWhiteSpace(strInterDoc)) Interface.AfterHandover(strInterDoc, param); 
            }
            catch (Exception exInterface)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now,
                                                    "AfterHandover", "PostFlowNodeData", 1.0,
                                                    "AfterHandover调用抛错", exInterface.Message,
                                                    DBTool.GetClientIP());
            }
            return resultInt;
        }

        /// <summary>
        /// 获取事件状态
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public static string GetEventState(CaseInfo caseInfo)
        {
            string eventState = "";
            // Maps CloseEvent 1, 2 and 3 to 已处理, 待审核 and 待处理. Any other value gives "", which
            // WorkFlowFinish reads as "leave the event status alone and skip the event-state
            // hooks".
            switch (caseInfo.CloseEvent)
            {
                case 1:
                    eventState = "已处理";
                    break;
                case 2:
                    eventState = "待审核";
                    break;
                case 3:
                    eventState = "待处理";
                    break;
            }

            return eventState;
        }

        /// <summary>
        /// 工单结案
        /// </summary>
        /// <param name="param">工单结案提交数据</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public static int WorkFlowFinish(FlowInfoPostParam param, out string statusCode, out string errMsg, string operTable = "", List<FieldSchema> schemaList = null)
        {
            errMsg = string.Empty;
            statusCode = StatusCode.Code0000;//暂未使用到
            int result = 0;
            // The outer try turns every exception into 0 with errMsg set. Its finally logs any
            // non-empty errMsg as Step5, so failures already logged as Step1 to Step4 are logged a
            // second time.
            try
            {
                // Saves the node form first, as in handover. Any result other than 1 is logged as
                // Step1 and returns 0.
                if (schemaList != null && operTable != "")
                {
                    // 这里是针对type=9的数据保存
                    // 即   3 1 2样式 （非工单建立）
                    FlowConfigOper foc = new FlowConfigOper();
                    result = foc.SaveFlowNodeData(param, out statusCode, out errMsg);
                    if (result != 1)
                    {
                        CityServer.LogManager.Logger.Append(DateTime.Now,
                                                            "结案",
                                                            "WorkFlowFinish",
                                                            1.0, "结案失败Step1",
                                                            "SaveFlowNodeData:" + errMsg,
                                                            DBTool.GetClientIP());
                        return 0;
                    }
                }

                string strInterDoc = GetInterfaceDocByFlowName(param.caseInfo.FlowName);
                if (!string.IsNullOrWhiteSpace(strInterDoc))
                {
                    // A configured flow interface can block finishing. The refusal is logged as
                    // Step2.
                    bool flag = Interface.BeforeFinish(strInterDoc, param, out errMsg);
                    if (!flag)
                    {
                        CityServer.LogManager.Logger.Append(DateTime.Now,
                                                            "结案",
                                                            "WorkFlowFinish",
                                                            1.0, "结案失败Step2",
                                                            "BeforeFinish:" + errMsg,
                                                            DBTool.GetClientIP());
                        return 0;
                    }
                }
                // A missing caseInfo or a step ID of 0 or less returns 0 with no message.
                if (param.caseInfo == null || param.caseInfo.StepID <= 0)
                    return 0;
                // The engine returns "" on success. On failure the method tries every in-progress
                // row of the same case, flow and activity name, and stops at the first that
                // finishes, so one successful row is enough.
                string s = WorkFlowSupport.WFCaseFinish(param.caseInfo.StepID);
                if (s != "")
                {
                    List<DbPara> lstDataPara_ = new List<DbPara>();
                    lstDataPara_.Add(DbPara.New("CaseNo", param.caseInfo.CaseNo));
                    lstDataPara_.Add(DbPara.New("FlowName", param.caseInfo.FlowName));
                    lstDataPara_.Add(DbPara.New("NodeName", param.caseInfo.NodeName));
                    string strSql = @"select * from [FLOWDOINGCASE] 
                                            where 案件编号=@CaseNo
                                            and [流程名称]=@FlowName
                                            and [活动名称]=@NodeName";
                    DataTable doingCase = DatabaseHelper.Instance.ExecuteDataTable(strSql, lstDataPara_.ToArray());
                    if (doingCase != null)
                    {
                        foreach (DataRow dr in doingCase.Rows)
                        {
                            s = WorkFlowSupport.WFCaseFinish(DBTool.ToInt(dr["ID0"]));
                            if ("" == s)
                            {
                                break;//只需要终结一处细案就OK了
                            }
                        }
                    }
                }

                // If neither the step nor any fallback row could be finished, the last engine
                // message becomes errMsg and nothing more is written.
                if (s != "")
                {
                    errMsg = s;
                    return 0;
                }

                string username = WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;
                string dept = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(param.caseInfo.UserID));
                string dt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // The event state comes from CloseEvent. When one applies, the event-name
                // interface is consulted and may block the finish with Step3, before any status
                // row is written.
                string eventState = GetEventState(param.caseInfo);
                if (!string.IsNullOrWhiteSpace(eventState))
                {
                    strInterDoc = GetInterfaceDocByEventName(param.caseInfo.EventName);
                    if (!string.IsNullOrWhiteSpace(strInterDoc))
                    {
                        bool flag = Interface.BeforeEditEventState(strInterDoc, param.caseInfo.EventMainTable,
                                                                   param.caseInfo.EventCode, eventState,
                                                                   out statusCode, out errMsg);
                        if (!flag)
                        {
                            CityServer.LogManager.Logger.Append(DateTime.Now,
                                                                "结案",
                                                                "WorkFlowFinish",
                                                                1.0, "结案失败Step3",
                                                                "BeforeEditEventState:" + errMsg,
                                                                DBTool.GetClientIP());
                            return 0;
                        }
                    }
                }

                // As in the other flows, the statements share one transaction and one command
                // whose parameters build up. The event-table update and the history INSERT reuse
                // @OverTime, @CaseNo and @EventCode added by the first statement.
                using (DbConnection conn = DatabaseHelper.Instance.DefaultConnection)
                {
                    conn.Open();
                    DbCommand cmd = conn.CreateCommand();

                    DbTransaction trans = conn.BeginTransaction();
                    cmd.Transaction = trans;
                    cmd.CommandTimeout = 180;
                    try
                    {
                        //更新状态信息表
                        cmd.CommandText = @"update 工单流程状态表 set 是否结束 = @Over,结束时间 = @OverTime 
                                    where 工单编号 = @CaseNo and 事件编号 = @EventCode";
                        // Sets 是否结束 to 1 and records the end time, only on the status row that
                        // matches both the case number and the event code.
                        cmd.Parameters.Add(new SqlParameter("@Over", 1));
                        cmd.Parameters.Add(new SqlParameter("@OverTime", dt));
                        cmd.Parameters.Add(new SqlParameter("@CaseNo", param.caseInfo.CaseNo));
                        cmd.Parameters.Add(new SqlParameter("@EventCode", param.caseInfo.EventCode));
                        cmd.ExecuteNonQuery();

                        // When ToFinishCase is 1, the submitted opinion is stored on the case's
                        // latest LANDFLOWGLOB row, the one with the greatest handling time. This
                        // must run before the opinion is replaced just below.
                        if (param.caseInfo.ToFinishCase == 1) // 是否需要保存承办意见
                        {
                            string strSql = @"update LANDFLOWGLOB  set 承办意见=@Opinion where 案件编号=@CaseNo and 承办时间=(select top 1 承办时间 from LANDFLOWGLOB where 案件编号=@CaseNo order by 承办时间 desc) ";//更新结案意见
                            cmd.CommandText = strSql;
                            cmd.Parameters.Add(new SqlParameter("@Opinion", param.caseInfo.Opinion));
                            cmd.ExecuteNonQuery();
                        }

                        // 1.将结案意见同步下去
                        if (param.caseInfo.FlowName.Contains("流程")) param.caseInfo.Opinion = param.caseInfo.FlowName + "已完成";
                        else param.caseInfo.Opinion = param.caseInfo.FlowName + "流程已完成";                        
                        // The opinion is replaced by a completion text before this check. Example:
                        // flow name "巡查流程" gives "巡查流程已完成", and "巡查" gives "巡查流程已完成". That text
                        // goes into the event row, the history row and the After hooks.
                        if (!IsExistingTable(param.caseInfo.EventMainTable))
                        {
                            throw new Exception("表不存在:" + param.caseInfo.EventMainTable);
                        }
                        // The event table name is confirmed above and then put into the SQL text.
                        // 事件状态 is updated only when CloseEvent produced a state.
                        string strEvent = @"update " + param.caseInfo.EventMainTable + " set 更新状态=@Status,更新时间=@OverTime ";                        
                        cmd.Parameters.Add(new SqlParameter("@Status", param.caseInfo.Opinion));
                        if (!string.IsNullOrWhiteSpace(eventState))
                        {
                            strEvent += ",事件状态=@EventStatus ";
                            cmd.Parameters.Add(new SqlParameter("@EventStatus", eventState));
                        }
                        strEvent += " where 事件编号=@EventCode";
                        cmd.CommandText = strEvent;
                        cmd.ExecuteNonQuery();
                        //插入历史记录
                        //非流程的历史记录表也放到了工单历史操作记录表上
                        string sqlFormat = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) VALUES ('{0}','{1}','{2}',{3},'{4}','{5}','{6}','{7}','{8}','{9}','{10}')";
                        sqlFormat = @"INSERT INTO [工单历史操作记录表] (工单编号,流程名称,节点名称,移交方向,操作人名称,操作人部门,操作时间,图片,录音,描述,附件) 
                                                    VALUES (@CaseNo,@FlowName,@NodeName,@FX,@UserName,@Dept,@STime,@TP,@LY,@MS,@FJ)";
                        // @FlowName and @OverTime may already exist on the command from earlier
                        // statements, and the history INSERT binds the parameters under these
                        // names.
                        cmd.Parameters.Add(new SqlParameter("@STime", dt));
                        cmd.Parameters.Add(new SqlParameter("@NodeName", param.caseInfo.NodeName));
                        cmd.Parameters.Add(new SqlParameter("@FlowName", param.caseInfo.FlowName));
                        cmd.Parameters.Add(new SqlParameter("@FX", 1));  //0返回上一步1前进
                        cmd.Parameters.Add(new SqlParameter("@UserName", username));
                        cmd.Parameters.Add(new SqlParameter("@Dept", dept));
                        cmd.Parameters.Add(new SqlParameter("@MS", param.caseInfo.Opinion));

                        if (schemaList != null)
                        {
                            Dictionary<string, string> attachments = FlowConfigOper.GetAttachmentsFromSchema(param);
                            cmd.Parameters.Add(new SqlParameter("@TP", attachments["图片"]));
                            cmd.Parameters.Add(new SqlParameter("@LY", attachments["录音"]));
                            cmd.Parameters.Add(new SqlParameter("@FJ", attachments["附件"]));
                            cmd.CommandText = string.Format(sqlFormat,
                                param.caseInfo.CaseNo, param.caseInfo.FlowName,
                                param.caseInfo.NodeName, 1, username, dept, dt,
                                attachments["图片"],
                                attachments["录音"],
                                param.caseInfo.Opinion,
                                attachments["附件"]);
                        }
                        else
                        {
                            cmd.Parameters.Add(new SqlParameter("@TP", ""));
                            cmd.Parameters.Add(new SqlParameter("@LY", ""));
                            cmd.Parameters.Add(new SqlParameter("@FJ", ""));
                            cmd.CommandText = string.Format(sqlFormat, param.caseInfo.CaseNo,
                                param.caseInfo.FlowName, param.caseInfo.NodeName, 1,
                                username, dept, dt, "", "", param.caseInfo.Opinion, "");
                        }
                        // The parameterized INSERT replaces the formatted text from the branches
                        // above. Its row count is not used, and success is returned as 1 further
                        // down.
                        cmd.CommandText = sqlFormat;
                        cmd.ExecuteNonQuery();
                        trans.Commit();
                        
                    }
                    catch (Exception ex)
                    {

                        // The message is captured before rolling back, so the finally block can
                        // log it as Step4.
                        errMsg = ex.Message;
                        trans.Rollback();
                        return 0;
                    }
                    finally
                    {
                        conn.Close();
                        // Runs on every exit from the transaction block. Any non-empty errMsg is
                        // logged, including one left over from an earlier hook call.
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            CityServer.LogManager.Logger.Append(DateTime.Now,
                                                "结案",
                                                "WorkFlowFinish",
                                                1.0, "结案失败Step4",
                                                errMsg,
                                                DBTool.GetClientIP());
                        }
                    }
                }

                //通用的设备接口类，由设备业务表的表单类型确定再次重载ApiInterface类
                if (!string.IsNullOrWhiteSpace(eventState))
                {
                    // After the commit, the event interface is told about the new state. Errors it
                    // reports through errMsg or statusCode do not change the return value of 1,
                    // although the outer finally logs a non-empty errMsg.
                    strInterDoc = GetInterfaceDocByEventName(param.caseInfo.EventName);
                    if (!string.IsNullOrWhiteSpace(strInterDoc))
                    {
                        Interface.AfterEditEventState(strInterDoc, param.caseInfo.EventMainTable,
                                                      param.caseInfo.EventCode, eventState, param.caseInfo.Opinion,
                                                      out statusCode, out errMsg);
                    }
                }
                // 接口类完成初始化状态的设置
                strInterDoc = GetInterfaceDocByFlowName(param.caseInfo.FlowName);
                // The flow interface path is read again because strInterDoc may now hold the
                // event-interface path. The AfterFinish hook receives param with the completion
                // opinion. An exception it throws turns the result into 0 even though the database
                // changes are already committed.
                if (!string.IsNullOrWhiteSpace(strInterDoc)) Interface.AfterFinish(strInterDoc, param); 

                return 1;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return 0;
            }
            finally
            {
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now,
                                        "结案",
                                        "WorkFlowFinish",
                                        1.0, "结案失败Step5",
                                        errMsg,
                                        DBTool.GetClientIP());
                }
            }
        }
    }
}
