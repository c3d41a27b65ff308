/*
 * Serves the business-handling operations of CaseManageREST. Most methods turn string paging
 * arguments into integers and create a new operation object for the call (MaterialOper,
 * LordaZoOper, EquipmentMaintenance, GroupCompanyOper, EnterpriseCompanyOper, FlowConfigOper) or
 * call a static helper. They then copy the returned data, status code and message into a Results,
 * Status or ResultData envelope. The QR-scan path works against the database directly:
 * FetchSZDTableMeta decodes the scanned code, reads the device configuration and ledger row, and
 * resolves the user's name; it then calls CreateTaskCode to reuse or create an open task before
 * building feedback-table metadata. UpdateYHFeedback later closes that task by its task number and
 * stamps the device's last maintenance time. Nothing is kept on the instance, so every call builds
 * its own SQL text and operation objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Runtime.Serialization.Json;
using Robot;
using CityServer.Lawer;
using CityWorkFlow.Module;
using System.Data;
using System.Web.Script.Serialization;
using RalveNia.DAL.CommonOperate;
using CityWorkFlow.Model;

namespace TelnoDex
{
    /// <summary>
    /// 业务办理REST服务类
    /// </summary>
    public partial class CaseManageREST : ICaseManageREST
    {
        #region 消息接口

        /// <summary>
        /// 查询当前登录用户的任务列表，巡检/抽检/反馈
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="position">职位</param>
        /// <param name="condition">查询条件</param>
        /// <param name="taskType">任务类型</param>
        /// <param name="pageSize">分页：页大小,0为不分页</param>
        /// <param name="pageIndex">分页：索引号</param>
        /// <param name="sort">排序字段</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        public ResultTableData<ScheduleTask> FetchYHTaskList(string bizName,int userID, string position, string condition,
            string taskType, int pageSize, int pageIndex, string sort, string dateFrom, string dateTo, string accountFilterFields)
        {
            // Forwards to the static YangHuTaskList helper and adds no validation of its own. The
            // extra argument after sort is always passed as null from this endpoint, so callers of
            // this service can never supply that value.
            return YangHuTaskList.FetchYHTaskList(bizName,userID, position, condition, taskType, pageSize, pageIndex, sort, null, dateFrom, dateTo, accountFilterFields);
        }

        /// <summary>
        /// 根据GIS编码查询当前登录用户的任务
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <param name="userID">用户ID</param>
        /// <param name="gisCode">GIS编码</param>
        public ResultData<CareTaskInfo> FetchYHTaskByGisCode(string bizName, string userID, string gisCode)
        {
            // Delegates straight to YangHuTaskList. Here userID arrives as a string, unlike
            // FetchYHTaskList where it is an int, so no numeric conversion happens at this layer.
            return YangHuTaskList.FetchYHTaskByGisCode(bizName,userID, gisCode);
        }

        /// <summary>
        /// 查询任务所需材料列表
        /// </summary>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="bizName">二维码解码后的设备类型</param>
        /// <param name="filterValue">二维码解码后的编码</param>
        /// <param name="deviceType">反馈类型</param>
        public ResultData<Material> FetchMaterials(string caseNo, string bizName, string filterValue, string deviceType)
        {
            // The material list is resolved entirely by the static MaterialOper helper from the
            // case number and the decoded QR fields. This layer does no checking or error mapping,
            // so the helper's ResultData goes back to the client unchanged.
            return MaterialOper.FetchMaterials(caseNo, bizName, filterValue, deviceType);
        }

        /// <summary>
        /// 查询任务所需材料列表
        /// </summary>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="bizName">业务名称</param>
        public ResultData<Material> FetchUsedMaterials(string caseNo, string bizName)
        {
            // Uses the same static helper family as FetchMaterials but is keyed only by case
            // number and business name, with no QR fields involved.
            return MaterialOper.FetchUsedMaterials(caseNo, bizName);
        }

        /// <summary>
        /// 已使用材料保存
        /// </summary>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="man">领料人</param>
        /// <param name="time">领料时间</param>
        /// <param name="materials">材料集合</param>
        public ResultWithoutData PostMaterials(string caseNo, string man, string time, List<Material> materials)
        {
            // Saving is done wholly by MaterialOper.PostMaterials. The receiver name and time are
            // passed on as the raw strings received, so any date parsing or rejection of a bad
            // time happens in the helper.
            return MaterialOper.PostMaterials(caseNo, man, time, materials);
        }

        #endregion

        #region 工作流接口

        /// <summary>
        /// 查询职位列表(步骤名称列表）
        /// </summary>
        /// <param name="userID">用户ID：所属职位</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="level">级别</param>
        /// <returns>职位列表</returns>
        public ResultData<Station> FetchStationList(string userID, string bizName, string level)
        {
            // Station (step) names come from FlowCenter. The level is passed through as text and
            // is not interpreted or checked here.
            return FlowCenter.FetchStationList(userID, bizName, level);
        }

        /// <summary>
        /// 查询作为反馈终结点的业务名称列表
        /// </summary>
        public ResultData<string> FetchYHBizNames()
        {
            // Takes no parameters, so every caller gets the same business-name list from
            // YangHuTaskList.
            return YangHuTaskList.FetchYHBizNames();
        }
        #endregion

        #region 案卷登记业务

        /// <summary>
        /// 导出材料台账Excel
        /// </summary>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="bizName">业务类型</param>
        public Results<string> ExportMaterialInfo(string caseNo,string bizName)
        {
            // A fresh envelope and a fresh MaterialOper are built on every call, so nothing is
            // cached between requests.
            Results<string> results = new Results<string>();
            // The "0000" and empty-message starting values never reach the caller. Out arguments
            // must be assigned by the called method, so both are replaced once ExportMaterialInfo
            // returns.
            string statusCode = "0000";
            string message = "";
            MaterialOper oper = new MaterialOper();
            // getMe receives the helper's return value directly, and the status code and message
            // are copied into say afterwards. There is no try block, so an exception from the
            // helper leaves this service method as it is.
            results.getMe = oper.ExportMaterialInfo(caseNo,bizName,out statusCode,out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;

            return results;
        }

        /// <summary>
        /// 查询材料台账信息
        /// </summary>
        /// <param name="pageSize">分页：页大小,0为不分页</param>
        /// <param name="pageIndex">分页：索引号</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">asc/desc</param>
        /// <param name="CostType">费用类型</param>
        public Results<Material> FetchMaterialKu(string pageSize,string pageIndex,
            string sortFields, string direction,string CostType)
        {
            // Paging arrives as text and is converted below. The total record count comes back
            // through rcdCount, and the page index is echoed into the envelope.
            Results<Material> results = new Results<Material>();
            string statusCode = "";
            string message = "";
            int count = 0;
            int index = 0;
            int rcdCount = 0;
            // int.TryParse sets its out argument to 0 when the text is not a valid integer. A
            // missing or malformed pageIndex or pageSize therefore becomes 0, and since pageSize 0
            // means no paging, "abc" behaves like an unpaged request.
            int.TryParse(pageIndex, out index);
            int.TryParse(pageSize, out count);
            MaterialOper oper = new MaterialOper();
            results.getMe = oper.FetchMaterialKu(count, index, sortFields, direction, CostType, out rcdCount,out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            // Unlike the third-party and hidden-danger listings further down, this method always
            // fills the page index and total count, even without paging. For example, pageIndex
            // "x" comes back as currentPageIndex 0.
            results.currentPageIndex = index;
            results.totalRcdNum = rcdCount;
            return results;
        }

        /// <summary>
        /// 导出材料台账
        /// </summary>
        /// <param name="CostType">费用类型</param>
        public Results<string> ExportMaterialKu(string sortFields, string direction, string CostType)
        {
            // The export takes the same sort and cost-type filters as FetchMaterialKu but no
            // paging arguments, so the helper receives no page size or index.
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            MaterialOper oper = new MaterialOper();
            // Whatever string list the helper returns replaces getMe as a whole. The status code
            // and message are copied exactly as in the other wrappers.
            results.getMe = oper.ExportMaterialKu(sortFields, direction, CostType, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;

            return results;
        }

        /// <summary>
        /// 编辑材料台账信息
        /// </summary>
        /// <param name="info">材料台账信息</param>
        public Status EditMaterialInfo(Material info)
        {
            // Edits return the Status envelope rather than Results, so only a code and a message
            // reach the client.
            Status results = new Status();
            string statusCode = "0000";
            string message = "";
            MaterialOper oper = new MaterialOper();
            // The affected-row count is not part of the response. An edit that changes no rows
            // shows up only if the helper itself sets a status code or message for it.
            int effectCount = oper.EditMaterialInfo(info,out statusCode,out message);
            results.statusCode = statusCode;
            results.errMsg = message;
            return results;
        }

        /// <summary>
        /// 添加材料台账信息
        /// </summary>
        /// <param name="info">材料台账信息</param>
        public Status AddMaterialInfo(Material info)
        {
            // Mirrors EditMaterialInfo but calls AddMaterialInfo on a new MaterialOper. Again,
            // only the helper's status code and message are returned, and the row count stays
            // local.
            Status results = new Status();
            string statusCode = "0000";
            string message = "";
            MaterialOper oper = new MaterialOper();
            int effectCount = oper.AddMaterialInfo(info, out statusCode, out message);
            results.statusCode = statusCode;
            results.errMsg = message;
            return results;
        }

        /// <summary>
        /// 批量导入材料台账列表
        /// </summary>
        public Results<string> ImportMaterialInfoList(string filePath)
        {
            // filePath is handed to MaterialOper unchanged. Reading and checking the file, and
            // building the string list returned in getMe, are entirely the helper's work.
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            MaterialOper oper = new MaterialOper();
            results.getMe = oper.ImportMaterialInfoList(filePath, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;

            return results;
        }

        #endregion
        
        /// <summary>
        /// 创建巡检任务编码
        /// </summary>
        /// <param name="taskt">子任务表名称</param>
        /// <param name="deviceId">设备ID</param>
        /// <param name="taskMan">任务养护人</param>
        /// <param name="taskCodePre">任务编码前缀</param>
        public string CreateTaskCode(string taskt,string deviceId,string taskMan,string taskCodePre)
        {
            // Returns the open task number for a device and maintainer in table taskt, creating a
            // task when none exists; an empty string means none exists and the data dictionary
            // forbids creating one. Single quotes in the name are doubled so it can sit inside the
            // quoted SQL literals below. A null name stays null, adds nothing when concatenated or
            // formatted, and so turns the LIKE into '%%'.
            string safeTaskMan = taskMan == null ? null : taskMan.Replace("'", "''");
            long deviceNo;
            // Device IDs must parse as a long. A value such as "12a" throws ArgumentException
            // naming deviceId, and FetchSZDTableMeta reports that message as its -400 result.
            if (!long.TryParse(deviceId, out deviceNo)) throw new ArgumentException("设备ID格式不正确", "deviceId");
            // An open task here is one not yet fed back (是否反馈=0), whose maintainer field contains
            // the name as a substring, and whose start-to-end window contains the server's current
            // time. Because it is a substring match, a name "AB" also matches a field holding
            // "ABC". Ordering by start time descending puts the latest-starting match first.
            string sql = @"select 任务编号 from " + taskt + @"
                                    where 设备ID=" + deviceNo + @" and [是否反馈]=0 
                                    and [任务养护人] like '%" + safeTaskMan + @"%'
                                    and GETDATE() between  开始时间 and 结束时间
                                    order by 开始时间 desc";
            // DBTool.ToString turns the scalar result into text. An existing task number is
            // returned at once, so repeated scans within the same window reuse one task instead of
            // inserting new rows.
            string taskCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (!string.IsNullOrWhiteSpace(taskCode))
            {
                return taskCode;
            }
            else
            {
                // With no open task found, a data-dictionary entry decides whether to create one.
                // Only the exact value "1" stops here and returns an empty string, which
                // FetchSZDTableMeta turns into its no-task-at-this-time error. Any other value,
                // including empty, falls through to the insert.
                string checkSql = WorkFlowSupport.getDataDictValue("三巡合一扫码任务有则执行");
                if (checkSql == "1")
                {
                    return "";
                }
            }

            //若该设备没有未完成任务则自动创建
            sql = string.Format(@"INSERT INTO {0} (任务养护人,是否反馈,设备ID) 
                    VALUES ('{1}','{2}','{3}');SELECT @@IDENTITY;",
                    taskt, safeTaskMan, 0, deviceNo);
            // The insert writes only the maintainer name, the not-fed-back flag 0 and the device
            // ID. SELECT @@IDENTITY then returns the identity value just generated in this
            // session, and that row ID seeds the task number.
            long zhuId = Convert.ToInt64(DatabaseHelper.Instance.ExecuteScalar(sql));
            // The task number is the configured prefix followed by the row ID padded to eight
            // digits: prefix "XJ" and ID 57 give "XJ00000057". IDs longer than eight digits print
            // in full, and Convert.ToInt32 throws OverflowException for an ID above int.MaxValue.
            taskCode = taskCodePre + Convert.ToInt32(zhuId).ToString("00000000");
            // The number can only be written after the insert because it is built from the new ID.
            // Until this update runs, the new row has no task number in 任务编号.
            sql = string.Format(@"update {0} set 任务编号 = '{1}' where id = {2}",
                    taskt, taskCode, zhuId);
            DatabaseHelper.Instance.ExecuteNonQuery(sql);

            // The generated number is returned so FetchSZDTableMeta can place it on the metadata
            // it sends back.
            return taskCode;
        }

        /// <summary>
        /// 扫描二维码获取业务办理节点栏位元数据
        /// </summary>
        /// <param name="userID">用户ID，作为任务养护人</param>
        /// <param name="bar">二维码，行数据格式：[设备类型],[编码],[反馈类型(巡查，抽查，养护）]</param>
        /// <returns>节点栏位元数据</returns>
        public ResultData<BizFlowNodeMeta> FetchSZDTableMeta(int userID, string bar)
        {
            // Every failure, including exceptions from CreateTaskCode and from the data layer, is
            // caught below and turned into ResultCode -400 carrying the exception message. On
            // success, DataList holds exactly one BizFlowNodeMeta.
            ResultData<BizFlowNodeMeta> result = new ResultData<BizFlowNodeMeta>();
            try
            {
                // The code must contain a comma or a hyphen, otherwise the format error is thrown.
                // A null bar throws NullReferenceException here, which the catch also reports as
                // -400.
                if (!bar.Contains(",") && !bar.Contains("-")) throw new Exception("二维码格式不正确【设备类型,编码,反馈类型】");

                string sql;
                string err;
                //根据二维码列表字段取巡检点台账
                string[] tmp = bar.Split(',');
                // Commas take priority: "A,001,B" splits on commas into three parts, and only a
                // code with no comma, such as "A-001-B", is split on hyphens. A code with fewer
                // than three parts, including a mixed one like "A-1,B" that splits into two, makes
                // tmp[2] below throw IndexOutOfRangeException, reported as -400.
                if (!bar.Contains(",")) tmp = bar.Split('-');
                // Joins the feedback, relation and maintenance configuration tables, using the
                // device type in tmp[0] and the feedback type in tmp[2]. It reads the business
                // name, ledger table, task table, task-number prefix, feedback table and the
                // include and exclude field sets. Quotes in the scanned parts are doubled before
                // they go into the literals.
                sql = @"SELECT F.业务名称,R.设备台账表,C.设备任务表,C.任务编码前缀,F.设备反馈表,F.包含字段集,F.排除字段集 
                        FROM 设备养护反馈配置表 F,设备关系配置表 R,设备养护配置表 C 
                        WHERE F.设备名称=R.设备名称 AND F.业务名称=C.业务名称 
                        AND F.设备名称='" + tmp[0].Replace("'", "''") + "' AND F.反馈类型='" + tmp[2].Replace("'", "''") + "'";
                DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                // Each query's err output is checked and rethrown, so that SQL error text reaches
                // the client through the catch as a -400 message.
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                if (dtConfig == null || dtConfig.Rows.Count == 0) throw new Exception("没有取到巡检点反馈配置");
                // Only the first configuration row is used. If several rows match the same device
                // and feedback type, which one wins depends on the order the query returns them.
                DataRow rowCfg = dtConfig.Rows[0];

                // Looks up the device in the configured ledger table by its type, matching tmp[1]
                // against either 编码 or 编号, so a QR code may carry either identifier. The ledger
                // table name comes from the configuration row, not from the scanned text.
                sql = string.Format(@"SELECT ID FROM {0}  
                         WHERE 设备类型='{1}' AND (编码='{2}' OR 编号='{3}')",
                         DBTool.ToString(rowCfg["设备台账表"]), tmp[0].Replace("'", "''"), tmp[1].Replace("'", "''"), tmp[1].Replace("'", "''"));
                // Convert.ToString gives an empty string for a null or DBNull scalar. The next
                // check treats that as no ledger record and reports it together with the full
                // scanned code.
                string shebeiID = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                if (string.IsNullOrEmpty(shebeiID)) throw new Exception("台账表没有这条记录[" + bar + "]");

                // userID is an int, so it is formatted as plain digits into the query. The
                // returned 名称 becomes the maintainer name that CreateTaskCode uses to match and
                // create tasks. If no name comes back, the empty name makes CreateTaskCode's LIKE
                // '%%' match open tasks of any non-null maintainer.
                sql = "SELECT 名称 FROM FLOW_USERS WHERE 用户ID=" + userID;
                string shebeiYHR = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);

                //创建主表ID和任务号
                string taskShebeiID = CreateTaskCode(DBTool.ToString(rowCfg["设备任务表"])
                    , shebeiID, shebeiYHR, DBTool.ToString(rowCfg["任务编码前缀"]));
                // CreateTaskCode returns blank only when no open task exists and the data
                // dictionary disables creating one. That case is raised as an error, so the client
                // never receives metadata without a task number.
                if (string.IsNullOrWhiteSpace(taskShebeiID))
                {
                    throw new Exception("当前时间没有需要执行的任务");
                }
                //创建反馈表的meta
                string LeafIDField = "";
                // The value of 业务名称 is later stored as BizName. The feedback table name and the
                // two field sets drive the metadata query that follows.
                string reportTableName = Convert.ToString(rowCfg["业务名称"]);
                string fankuiTableName = Convert.ToString(rowCfg["设备反馈表"]);
                string includeFields = DBTool.ToString(rowCfg["包含字段集"]);
                string excludeFields = DBTool.ToString(rowCfg["排除字段集"]);
                FlowConfigOper oper = new FlowConfigOper();
                // FlowConfigOper builds the node metadata for the feedback table, filtered by the
                // include and exclude field sets. Its err output is checked the same way as the
                // SQL results.
                List<FlowNodeMeta> metaList = oper.GetTableGroupMetaByFieldGroup(fankuiTableName, includeFields, excludeFields, out LeafIDField, out err);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);

                // The task number placed here is the value UpdateYHFeedback looks up in the task
                // table's 任务编号 column when the feedback is recorded.
                BizFlowNodeMeta bizMeta = new BizFlowNodeMeta();
                bizMeta.UserID = userID;
                bizMeta.BizName = reportTableName;
                bizMeta.TaskCode = taskShebeiID;        //任务编号 
                bizMeta.BizFeedBackTable = fankuiTableName;     //反馈表名称
                bizMeta.MetaList = metaList;  //反馈表的元数据
                result.DataList.Add(bizMeta);
                result.ResultCode = 200;
                result.ResultMessage = "获取反馈表架构成功";

            }
            catch (Exception ex)
            {
                result.ResultCode = -400;// system error
                result.ResultMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 更新反馈任务状态
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="taskNo">任务号</param>
        /// <param name="fbID">反馈记录ID</param>
        public ResultWithoutData UpdateYHFeedback(int userID,string bizName, string taskNo,string fbID)
        {
            // Marks the task identified by taskNo as fed back and stamps the related device's last
            // maintenance time. Any exception, including the explicit ones below, comes back as
            // ResultCode -400 with its message.
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string sql;
                string err;
                // The business name and task number have quotes doubled because both are embedded
                // in quoted SQL literals. A null value stays null and is concatenated as an empty
                // string.
                string safeBizName = bizName == null ? null : bizName.Replace("'", "''");
                string safeTaskNo = taskNo == null ? null : taskNo.Replace("'", "''");
                // The task table and the device ledger table are both read from 设备养护配置表 by
                // business name, in two separate scalar queries that reuse the same err variable.
                sql = "SELECT 设备任务表 FROM 设备养护配置表 WHERE 业务名称='"+safeBizName+"'";
                string TaskTableName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
                sql = "SELECT 设备台账表 FROM 设备养护配置表 WHERE 业务名称='" + safeBizName + "'";
                string DevTableName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out err));

                // The device ID is read from the task row itself. The ledger update below
                // therefore targets the device the task was created for, not an ID supplied by the
                // caller.
                sql = string.Format("SELECT 设备ID FROM {0} WHERE 任务编号 = '{1}'", TaskTableName, safeTaskNo);
                string shebeiID= Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out err));

                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                // An empty task table name means the business name has no configuration row in
                // 设备养护配置表.
                if (string.IsNullOrEmpty(TaskTableName)) throw new Exception("未取到任务表配置");

                // The feedback person is stored by user name, found from the user ID through
                // WorkFlowSupport, with quotes doubled for the literal below.
                string userName = WorkFlowSupport.GetUserInfoByUserID(userID).UserName;
                string safeUserName = userName == null ? null : userName.Replace("'", "''");
                long feedbackId;
                // fbID must parse as a long: "123" is written as 反馈ID=123, while "12x" throws
                // before any update runs.
                if (!long.TryParse(fbID, out feedbackId)) throw new Exception("反馈ID格式不正确");
                // Sets the feedback ID, the fed-back flag 1, the server's current time and the
                // feedback person on every row with this task number. Once 是否反馈 is 1, the task no
                // longer matches CreateTaskCode's open-task query, so the next scan of that device
                // finds or creates a different task.
                sql = string.Format("UPDATE {0} SET 反馈ID={1},是否反馈=1,完成时间=GETDATE(),反馈人='{2}' WHERE 任务编号='{3}'",
                    TaskTableName, feedbackId, safeUserName,safeTaskNo);
                int count = DatabaseHelper.Instance.ExecuteNonQuery(sql, out err);
                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                // Zero affected rows means no task carries this number, which is treated as a
                // failure before the ledger is touched.
                if (count == 0) throw new Exception("更新任务反馈状态失败");

                //更新养护时间
                sql = string.Format("UPDATE {0} SET 上次养护时间=GetDate() WHERE ID = {1}"
                    , DevTableName, shebeiID);
                // Updates 上次养护时间 on the ledger row whose ID is the task's device ID. No
                // transaction in this method spans this statement and the task update, so an error
                // or zero count here is reported as -400 after the task row has already been
                // marked as fed back.
                count = DatabaseHelper.Instance.ExecuteNonQuery(sql, out err);

                if (!string.IsNullOrEmpty(err)) throw new Exception(err);
                if (count == 0) throw new Exception("更新任务反馈状态失败");

                result.ResultCode = 200;
                result.ResultMessage = "更新任务反馈成功";
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;// system error
                result.ResultMessage = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 扫描二维码，根据案卷编号，二维码解码后的设备类型和设备编号，来判断物料是否足够，并扣除相应的材料量。
        /// 如果物料不足，则返回不足的材料名称，物料编号和差额数量。
        /// </summary>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="bizName">二维码解码后的设备类型</param>
        /// <param name="filterValue">二维码解码后的编码</param>
        /// <param name="deviceType">反馈类型</param>
        /// <param name="man">材料申领人</param>
        /// <param name="time"> 材料申领时间 </param>
        public ResultWithoutData CheckMaterial(string caseNo, string bizName, string filterValue, string deviceType, string man, string time)
        {
            // The stock check and deduction are done entirely by MaterialOper.CheckMaterial. This
            // method passes every argument through and returns the helper's result unchanged.
            return MaterialOper.CheckMaterial(caseNo, bizName, filterValue, deviceType, man, time);
        }

        /// <summary>
        /// 任务提交时保存流程节点表栏位数据及关联附件记录
        /// </summary>
        /// <param name="param">业务办理数据</param>
        public Status SaveALLFlowNodeDataForChangeMan(FlowInfoPostParam param)
        {
            // Expands one submission into several FlowInfoPostParam items and saves each through
            // FlowConfigOper.SaveFlowNodeData. Unlike PostAllFlowNodeDataForChangeMan, it neither
            // posts nor moves files.
            Status results = new Status();
            string statusCode = "";
            string message = "";
            // Any message from the expansion aborts before anything is saved, and that message is
            // returned with status "1003".
            List<FlowInfoPostParam> list = LordaZoOper.getChangeManFlowInfoPostParamList(param, out message);
            if (!string.IsNullOrEmpty(message))
            {
                results.statusCode = "1003";
                results.errMsg = message;
                return results;
            }
            FlowConfigOper oper = new FlowConfigOper();
            foreach (FlowInfoPostParam item in list)
            {
                string errMsg = "";
                // Each item is saved on its own: a failing item does not stop the loop, and its
                // error text is appended to message with no separator. statusCode is overwritten
                // on every pass, so the response carries the last item's code. For example, errors
                // "a" then "b" give errMsg "ab", and an empty list leaves statusCode as "".
                int result = oper.SaveFlowNodeData(item, out statusCode, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    message += errMsg;
                }
            }
            results.statusCode = statusCode;
            results.errMsg = message;

            return results;
        }

        /// <summary>
        /// 任务提交时保存流程节点表栏位数据及关联附件记录，并将文件保存至正式目录
        /// </summary>
        /// <param name="param">业务办理数据</param>
        public Status PostAllFlowNodeDataForChangeMan(FlowInfoPostParam param)
        {
            // Uses the same expansion, "1003" early return and per-item loop as
            // SaveALLFlowNodeDataForChangeMan, but each item goes through PostFlowNodeData
            // instead.
            Status results = new Status();
            string statusCode = "";
            string message = "";
            List<FlowInfoPostParam> list = LordaZoOper.getChangeManFlowInfoPostParamList(param, out message);
            if (!string.IsNullOrEmpty(message))
            {
                results.statusCode = "1003";
                results.errMsg = message;
                return results;
            }
            FlowConfigOper oper = new FlowConfigOper();
            foreach (FlowInfoPostParam item in list)
            {
                string errMsg = "";
                //跨阶段的承办人设置
                string undertakeman = param.caseInfo.Undertakeman;
                // A non-blank undertaker on the original submission overrides the undertaker of
                // every expanded item, so all stages get the same person. A blank or whitespace
                // value leaves each item's own undertaker as built by the expansion.
                if (!string.IsNullOrWhiteSpace(undertakeman))
                {
                    item.caseInfo.Undertakeman = undertakeman;
                }
                // Status and errors accumulate exactly as in the save variant: the last item's
                // code wins and error texts are concatenated.
                int result = oper.PostFlowNodeData(item, out statusCode, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    message += errMsg;
                }
            }
            results.statusCode = statusCode;
            results.errMsg = message;

            return results;
        }

        /// <summary>
        /// 获取第三方施工备案登记表信息
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">当前索引号</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="flowName">流水号</param>
        /// <param name="reporter">上报人</param>
        /// <param name="eventInfo">关键字-位置</param>
        /// <param name="dateFrom">上报时间_begin</param>
        /// <param name="dateTo">上报时间_end</param>
        public Results<ThirdConstructionRecord> GetThirdConsRecordWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userId, 
            string flowName, string reporter, string eventInfo, string dateFrom, string dateTo)
        {
            // The record list is always returned, but paging details are added only under the
            // condition checked below.
            Results<ThirdConstructionRecord> results = new Results<ThirdConstructionRecord>();
            string statusCode = "";
            string message = "";
            int totalRecords = 0, count = 0, index = 0;
            // Both paging strings go through int.TryParse, so blank or non-numeric values become
            // 0.
            int.TryParse(pageSize, out count);
            int.TryParse(pageIndex, out index);
            LordaZoOper oper = new LordaZoOper();
            List<ThirdConstructionRecord> recordList = oper.GetThirdConsRecordWithPaging(count, index, sortFields, direction, userId, flowName, reporter,
                eventInfo, dateFrom, dateTo, out totalRecords, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = recordList;
            // The page index and total are filled only when pageSize and pageIndex are both
            // positive and a sort field is given. For example, pageSize "20" and pageIndex "1"
            // with no sortFields returns the records but leaves currentPageIndex and totalRcdNum
            // at their defaults, although totalRecords was computed.
            if (count > 0 && index > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = index;
                results.totalRcdNum = totalRecords;
            }

            return results;
        }

        /// <summary>
        /// 获取第三方施工备案登记表信息（东莞）
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">当前索引号</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userId">用户id</param>
        /// <param name="care">关注度</param>
        /// <param name="mark">关键字-位置</param>
        /// <param name="reporter">上报人</param>
        /// <param name="place">上报地点</param>
        /// <param name="dateFrom">上报时间_begin</param>
        /// <param name="dateTo">上报时间_end</param>
        /// <param name="manageArea">管理区</param>
        /// <param name="subArea">分区</param>
        public Results<ThirdConstructionRecordDG> GetThirdConsRecordWithPagingDG(string pageSize, string pageIndex, string sortFields, string direction, string userId,
            string care, string mark, string reporter, string place, string dateFrom, string dateTo, string manageArea, string subArea)
        {
            Results<ThirdConstructionRecordDG> results = new Results<ThirdConstructionRecordDG>();
            string statusCode = "";
            string message = "";
            int totalRecords = 0, count = 0, index = 0;
            int.TryParse(pageSize, out count);
            int.TryParse(pageIndex, out index);
            LordaZoOper oper = new LordaZoOper();
            // This variant adds attention, mark, place, management-area and sub-area filters to
            // the query. Its paging output follows the same positive-size, positive-index,
            // sort-field rule.
            List<ThirdConstructionRecordDG> recordList = oper.GetThirdConsRecordWithPagingDG(count, index, sortFields, direction, userId, care, mark, reporter,
               place, dateFrom, dateTo, manageArea, subArea, out totalRecords, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = recordList;
            // The same three-part condition applies here: without a sort field, the total computed
            // by the operation is not copied into the response.
            if (count > 0 && index > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = index;
                results.totalRcdNum = totalRecords;
            }

            return results;
        }

        /// <summary>
        /// 获取第三方施工备案登记表流水号列表
        /// </summary>
        public Results<string> GetFlowNameList()
        {
            string statusCode = "";
            string message = "";
            Results<string> results = new Results<string>();
            LordaZoOper oper = new LordaZoOper();
            // There are no filters, so the serial-number list comes straight from LordaZoOper and
            // replaces getMe.
            List<string> nameList = oper.GetFlowNameList(out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = nameList;

            return results;
        }

        /// <summary>
        /// 获取第三方施工备案登记表上报人列表
        /// </summary>
        /// <param name="userId">用户帐户ID</param>
        public Results<string> GetReporterList(string userId)
        {
            string statusCode = "";
            string message = "";
            Results<string> results = new Results<string>();
            LordaZoOper oper = new LordaZoOper();
            // userId is passed through unchanged, and the reporter list returned by LordaZoOper
            // replaces getMe.
            List<string> nameList = oper.GetReporterList(userId,out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = nameList;

            return results;
        }

        /// <summary>
        /// 导出第三方施工备案登记表信息
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="flowName">流水号</param>
        /// <param name="reporter">上报人</param>
        /// <param name="eventInfo">关键字-位置</param>
        /// <param name="dateFrom">上报时间_begin</param>
        /// <param name="dateTo">上报时间_end</param>
        public Results<string> ExportThirdConsRecord(string sortFields, string direction, string flowName, string reporter, string eventInfo,
            string dateFrom, string dateTo)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            LordaZoOper oper = new LordaZoOper();
            // The export takes the listing's filters but no paging or user ID. It returns a single
            // file path, which is added to getMe rather than assigned to it.
            string filePath = oper.ExportThirdConsRecord(sortFields, direction, flowName, reporter, eventInfo, dateFrom, dateTo, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe.Add(filePath);

            return results;
        }

        /// <summary>
        /// 导出第三方施工备案登记表信息（东莞）
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userId">用户id</param>
        /// <param name="care">关注度</param>
        /// <param name="mark">关键字-位置</param>
        /// <param name="reporter">上报人</param>
        /// <param name="place">上报地点</param>
        /// <param name="dateFrom">上报时间_begin</param>
        /// <param name="dateTo">上报时间_end</param>
        public Results<string> ExportThirdConsRecordDG(string sortFields, string direction, string userId,
            string care, string mark, string reporter, string place, string dateFrom, string dateTo)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            LordaZoOper oper = new LordaZoOper();
            // Like ExportThirdConsRecord, but with the user ID and this variant's extra filters.
            // It omits the management-area and sub-area filters that the paged listing takes, and
            // its one returned path is added to getMe.
            string filePath = oper.ExportThirdConsRecordDG(sortFields, direction, userId, care, mark, reporter, 
                place, dateFrom, dateTo, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe.Add(filePath);

            return results;
        }

        /// <summary>
        /// 获取隐患处理任务表信息
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">当前索引号</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="station">站点</param>
        /// <param name="level">隐患等级</param>
        /// <param name="type">隐患类型</param>
        /// <param name="eClass">隐患类别</param>
        /// <param name="rectifyMain">整改主体</param>
        /// <param name="eventInfo">隐患内容</param>
        /// <param name="dateFrom">发现时间</param>
        /// <param name="dateTo">发现时间</param>
        /// <param name="dateFrom_2">整改时间</param>
        /// <param name="dateTo_2">整改时间</param>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型0地铁1广交</param>
        public Results<HiddenDangerEvent> GetHiddenDangerEventWithPaging(string pageSize, string pageIndex, string sortFields, string direction, 
            string eventState, string station, string level, string type, string eClass, string rectifyMain, string eventInfo, string dateFrom, 
            string dateTo, string dateFrom_2, string dateTo_2, string userID, string sysType)
        {
            Results<HiddenDangerEvent> results = new Results<HiddenDangerEvent>();
            string statusCode = "";
            string message = "";
            int totalRecords = 0, count = 0, index = 0;
            int.TryParse(pageSize, out count);
            int.TryParse(pageIndex, out index);
            LordaZoOper oper = new LordaZoOper();
            // Every filter, including sysType, is passed through as text. None are checked here,
            // and the total comes back through totalRecords.
            List<HiddenDangerEvent> recordList = oper.GetHiddenDangerEventWithPaging(count, index, sortFields, direction, eventState, station, level, type, eClass,
                rectifyMain, eventInfo, dateFrom, dateTo, dateFrom_2, dateTo_2, userID, sysType, out totalRecords, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = recordList;
            // The same rule as the third-party listings decides whether the page index and total
            // are reported.
            if (count > 0 && index > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = index;
                results.totalRcdNum = totalRecords;
            }

            return results;
        }

        /// <summary>
        /// 导出隐患处理任务表信息
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="station">站点</param>
        /// <param name="level">隐患等级</param>
        /// <param name="type">隐患类型</param>
        /// <param name="rectifyMain">整改主体</param>
        /// <param name="eventInfo">隐患内容</param>
        /// <param name="dateFrom">发现时间</param>
        /// <param name="dateTo">发现时间</param>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型0地铁1广交</param>
        public Results<string> ExportHiddenDangerEvent(string sortFields, string direction, string eventState, string station, string level, string type, string rectifyMain,
            string eventInfo, string dateFrom, string dateTo, string userID, string sysType)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            LordaZoOper oper = new LordaZoOper();
            // The export takes the listing's filters except the class (eClass) and the
            // rectification-date range (dateFrom_2, dateTo_2). Its one returned file path is added
            // to getMe.
            string filePath = oper.ExportHiddenDangerEvent(sortFields, direction, eventState, station, level, type, rectifyMain, eventInfo, dateFrom, dateTo,
                userID, sysType, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe.Add(filePath);

            return results;
        }

        /// <summary>
        /// 查询隐患处理站点列表（站点权限控制）
        /// </summary>
        /// <param name="userID">用户ID</param>
        public Results<string> GetHiddenDangerStation(string userID, string sysType)
        {
            string statusCode = "";
            string message = "";
            Results<string> results = new Results<string>();
            LordaZoOper oper = new LordaZoOper();
            // Stations are resolved by LordaZoOper from the user ID and system type, and the
            // resulting name list replaces getMe.
            List<string> nameList = oper.GetHiddenDangerStation(userID, sysType, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = nameList;

            return results;
        }

        /// <summary>
        /// 查询隐患等级列表
        /// </summary>
        public Results<string> GetHiddenDangerLevel()
        {
            string statusCode = "";
            string message = "";
            Results<string> results = new Results<string>();
            LordaZoOper oper = new LordaZoOper();
            // The level list needs no input. It comes from LordaZoOper and is returned as is.
            List<string> nameList = oper.GetHiddenDangerLevel(out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = nameList;

            return results;
        }

        /// <summary>
        /// 查询隐患类型列表
        /// </summary>
        public Results<string> GetHiddenDangerType()
        {
            string statusCode = "";
            string message = "";
            Results<string> results = new Results<string>();
            LordaZoOper oper = new LordaZoOper();
            // The hazard-type list needs no input. It comes from LordaZoOper and is returned as
            // is.
            List<string> nameList = oper.GetHiddenDangerType(out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = nameList;

            return results;
        }

        /// <summary>
        /// 查询隐患类别列表
        /// </summary>
        /// <param name="type">隐患类型</param>
        public Results<string> GetHiddenDangerClass(string type)
        {
            string statusCode = "";
            string message = "";
            Results<string> results = new Results<string>();
            LordaZoOper oper = new LordaZoOper();
            // Classes are requested for one hazard type, so the class list follows the type chosen
            // by the client.
            List<string> nameList = oper.GetHiddenDangerClass(type, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = nameList;

            return results;
        }

        /// <summary>
        /// 查询隐患整改主体列表
        /// </summary>
        public Results<string> GetHiddenDangerRectifyMain()
        {
            string statusCode = "";
            string message = "";
            Results<string> results = new Results<string>();
            LordaZoOper oper = new LordaZoOper();
            // The rectification-subject list needs no input. It comes from LordaZoOper and is
            // returned as is.
            List<string> nameList = oper.GetHiddenDangerRectifyMain(out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = nameList;

            return results;
        }

        /// <summary>
        /// 获取隐患处理事件按状态统计的数量
        /// </summary>
        /// <param name="eventState">事件状态</param>
        /// <param name="station">站点</param>
        /// <param name="level">隐患等级</param>
        /// <param name="type">隐患类型</param>
        /// <param name="eClass">隐患类别</param>
        /// <param name="rectifyMain">整改主体</param>
        /// <param name="eventInfo">隐患内容</param>
        /// <param name="dateFrom">发现时间</param>
        /// <param name="dateTo">发现时间</param>
        /// <param name="dateFrom_2">整改时间</param>
        /// <param name="dateTo_2">整改时间</param>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型</param>
        public Results<EventItemState> GetHiddenDangerEventStateNum(string eventState, string station, string level, string type, string eClass, string rectifyMain,
            string eventInfo, string dateFrom, string dateTo, string dateFrom_2, string dateTo_2, string userID, string sysType)
        {
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = "";
            string message = "";
            LordaZoOper oper = new LordaZoOper();
            // The per-state counts use the same filter set as GetHiddenDangerEventWithPaging,
            // without paging or sorting. Each EventItemState is returned in getMe.
            List<EventItemState> nameList = oper.GetHiddenDangerEventStateNum(eventState, station, level, type, eClass, rectifyMain, eventInfo, dateFrom, dateTo,
                dateFrom_2, dateTo_2, userID, sysType, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            results.getMe = nameList;

            return results;

        }
        #region 环控设备维护

        /// <summary>
        /// 查询商用车设备电子台账
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <param name="station">站点</param>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="taskInfo">风机编号/名称/关键字/养护人//s开始时间/e结束时间/1反馈类型</param>
        public CityServer.Lawer.Results<ScheduleTask> GetCommericalEquipmentList(string userID, string deviceID,
            string bizName, string station, string taskInfo)
        {
            CityServer.Lawer.Results<ScheduleTask> results = new Results<ScheduleTask>();
            EquipmentMaintenance oper = new EquipmentMaintenance();
            string statusCode, message;
            // statusCode and message need no starting values because both are out arguments that
            // GetCommericalEquipmentList must assign.
            results.getMe = oper.GetCommericalEquipmentList(userID, deviceID,
            bizName, station, taskInfo, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;

        }
        /// <summary>
        /// 商用车设备台帐删除及添加表
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="deviceID">设备ID</param>
        public Status DeleteCommericalEquipment(string userID, string bizName, string deviceID)
        {
            Status results = new Status();
            string statusCode = "";
            string message = "";
            EquipmentMaintenance oper = new EquipmentMaintenance();
            // Deletion is keyed by business name and device ID only. The operation's row count
            // stays local, and only its code and message are returned.
            int effectCount = oper.DeleteCommericalEquipment(bizName, deviceID, out statusCode, out message);
            results.statusCode = statusCode;
            results.errMsg = message;
            return results;
        }

        /// <summary>
        /// 初始化商用车设备台帐数据
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="bizName">业务名称</param>
        public Status InitCommericalTable(string userID, string bizName)
        {
            Status results = new Status();
            string statusCode = "";
            string message = "";
            EquipmentMaintenance oper = new EquipmentMaintenance();
            // Initialization passes the user ID and business name to EquipmentMaintenance. The row
            // count is not returned.
            int effectCount = oper.InitCommericalTable(userID, bizName, out statusCode, out message);
            results.statusCode = statusCode;
            results.errMsg = message;
            return results;

        }
        public Results<CommeicalChangeInfo> GetCommeicalChangeDataByEventCode(string eventCode)
        {
            Results<CommeicalChangeInfo> results = new Results<CommeicalChangeInfo>();

            string statusCode = "0000";
            string message = "";
            EquipmentMaintenance oper = new EquipmentMaintenance();
            // Change records are fetched by event code, and the helper's list replaces getMe.
            results.getMe = oper.GetCommeicalChangeDataByEventCode(eventCode, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }


        public Status DeleteCommeicalChangeDataByID(string recordId)
        {
            Status results = new Status();

            string statusCode = "";
            string message = "";
            EquipmentMaintenance oper = new EquipmentMaintenance();
            // recordId is passed through as text, so any parsing or rejection of a bad ID happens
            // in EquipmentMaintenance.
            int effect = oper.DeleteCommeicalChangeDataByID(recordId, out statusCode, out message);
            results.statusCode = statusCode;
            results.errMsg = message;
            return results;
        }

        public Status UpdateCommercialChangeData(CommeicalChangeInfo data)
        {
            Status results = new Status();
            string statusCode = "";
            string message = "";
            EquipmentMaintenance oper = new EquipmentMaintenance();
            // The update's affected-row count is not returned; only the helper's code and message
            // reach the client.
            int effect = oper.UpdateCommeicalChangeData(data, out statusCode,out message);
            results.statusCode = statusCode;
            results.errMsg = message;
            return results;
        }
        public Status AddCommercialChangeData(CommeicalChangeInfo data)
        {
            Status results = new Status();
            string statusCode = "";
            string message = "";
            EquipmentMaintenance oper = new EquipmentMaintenance();
            // Adding works like the update: the row count stays local and only the helper's status
            // code and message are returned.
            int effect = oper.AddCommeicalChangeData(data, out statusCode, out message);
            results.statusCode = statusCode;
            results.errMsg = message;
            return results;
        }
        #endregion
        #region 小区管理
    
        /// <summary>
        /// 小区管理报表
        /// </summary>
        public Results<GroupCompanyModel> GetRepairRemoveChangeinfo(string dateFrom, string dateTo, string eventName, string userID)
        {
            Results<GroupCompanyModel> results = new Results<GroupCompanyModel>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // The report rows come from GroupCompanyOper for the date range, event name and user.
            // They replace getMe.
            results.getMe = oper.GetRepairRemoveChangeinfo(dateFrom, dateTo, eventName,userID, out statusCode, out message);
            results.say.statusCode =  statusCode;
            results.say.errMsg = message;
            return results;
        }
        /// <summary>
        /// 导出Excel
        /// </summary>
        public Results<string> ExportGetRepairRemoveChangeinfo(string dateFrom, string dateTo, string eventName, string userID)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // The export takes the same four arguments as the report, and whatever string list the
            // helper returns replaces getMe.
            results.getMe = oper.ExportGetRepairRemoveChangeinfo(dateFrom, dateTo, eventName, userID, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }

        #endregion
        #region 隐患管理报表
        /// <summary>
        /// 隐患管理报表 地铁
        /// </summary>
        public Results<HiddenDangerModel> GetHiddenDangerinfo(string dateFrom, string dateTo, string eventName, string userID,string dept)
        {
            Results<HiddenDangerModel> results = new Results<HiddenDangerModel>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // Takes the same arguments as the residential report plus dept, passed to
            // GroupCompanyOper's hidden-danger report.
            results.getMe = oper.GetHiddenDangerinfo(dateFrom, dateTo, eventName, userID,dept, out statusCode, out message);
            results.say.statusCode =  statusCode;
            results.say.errMsg = message;
            return results;
        }

        public Results<string> ExportGetHiddenDangerinfo(string dateFrom, string dateTo, string eventName, string userID,string dept)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // The export takes the same five arguments as GetHiddenDangerinfo, so the file
            // reflects the same selection.
            results.getMe = oper.ExportGetHiddenDangerinfo(dateFrom, dateTo, eventName, userID,dept, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }
        #endregion
        #region 设备/设施养护报表 地铁
        /// <summary>
        /// 设备/设施养护报表 地铁 
        /// </summary>
        public Results<EquipmentsMaintenanceModel> EquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType)
        {
            Results<EquipmentsMaintenanceModel> results = new Results<EquipmentsMaintenanceModel>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // Filters by date range and equipment type through GroupCompanyOper.
            results.getMe = oper.EquipmentsMaintenance(dateFrom, dateTo, equipmentType, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }


        public Results<string> ExportEquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // The export mirrors EquipmentsMaintenance's three arguments.
            results.getMe = oper.ExportEquipmentsMaintenance(dateFrom, dateTo, equipmentType, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }
        #endregion
        #region 设备/设施养护报表 第三方


        /// <summary>
        /// 设备/设施养护报表  第三方
        /// </summary>
        public Results<EquipmentsMaintenanceModel> EnterpriseEquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType)
        {
            Results<EquipmentsMaintenanceModel> results = new Results<EquipmentsMaintenanceModel>();
            string statusCode = "";
            string message = "";
            EnterpriseCompanyOper oper = new EnterpriseCompanyOper();
            // EnterpriseCompanyOper offers an EquipmentsMaintenance method with the same arguments
            // as GroupCompanyOper's. This endpoint uses the enterprise one, so the same inputs can
            // yield different rows than the group report.
            results.getMe = oper.EquipmentsMaintenance(dateFrom, dateTo, equipmentType, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }

        /// <summary>
        /// 设备/设施养护报表 第三方 导出Excel
        /// </summary>
        public Results<string> ExportEnterpriseEquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            EnterpriseCompanyOper oper = new EnterpriseCompanyOper();
            // The export also goes through EnterpriseCompanyOper, with the same three arguments as
            // the report.
            results.getMe = oper.ExportEquipmentsMaintenance(dateFrom, dateTo, equipmentType, out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }
        #endregion

        #region 隐患处理管理报表
        /// <summary>
        /// 隐患管理报表 第三方
        /// </summary>
        public Results<HiddenDangerModel> EnterpriseHiddenDangerinfo(string dateFrom, string dateTo)
        {
            Results<HiddenDangerModel> results = new Results<HiddenDangerModel>();
            string statusCode = "";
            string message = "";
            EnterpriseCompanyOper oper = new EnterpriseCompanyOper();
            // Only the date range comes from the caller; the third argument to GetHiddenDangerinfo
            // is fixed at "0".
            results.getMe = oper.GetHiddenDangerinfo(dateFrom, dateTo, "0", out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }
        /// <summary>
        /// 隐患管理报表 第三方 导出Excel
        /// </summary>
        public Results<string> ExportEnterpriseHiddenDangerinfo(string dateFrom, string dateTo)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            EnterpriseCompanyOper oper = new EnterpriseCompanyOper();
            // The export passes just the date range, with no fixed third argument.
            results.getMe = oper.ExportHiddenDangerinfo(dateFrom, dateTo,  out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }
        #endregion

        /// <summary>
        /// 总行信息报表
        /// </summary>
        public Results<StaticThirdPartyModel> GetThirdPartyList(string dateFrom, string dateTo)
        {
            Results<StaticThirdPartyModel> results = new Results<StaticThirdPartyModel>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // The third argument is fixed at "0" here as well. ExportThirdPartyList passes the
            // same value, so report and file use the same setting.
            results.getMe = oper.GetThirdPartyList(dateFrom, dateTo, "0", out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }
        /// <summary>
        /// 上报事件跟踪报表
        /// </summary>
        public Results<StaticEventReportModel> GetGroupEventReportList(string dateFrom, string dateTo)
        {
            Results<StaticEventReportModel> results = new Results<StaticEventReportModel>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // Uses only the date range; the rows come from GroupCompanyOper and replace getMe.
            results.getMe = oper.GetGroupEventReportList(dateFrom, dateTo,  out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }
        /// <summary>
        /// 投诉办理效率报表
        /// </summary>
        public Results<StaticCaseReportModel> GetGroupCaseReportList(string dateFrom, string dateTo)
        {
            Results<StaticCaseReportModel> results = new Results<StaticCaseReportModel>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // Uses only the date range; the case-efficiency rows replace getMe.
            results.getMe = oper.GetGroupCaseReportList(dateFrom, dateTo,  out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }

        /// <summary>
        /// 总行信息报表 导出Excel
        /// </summary>
        public Results<string> ExportThirdPartyList(string dateFrom, string dateTo)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string message = "";
            GroupCompanyOper oper = new GroupCompanyOper();
            // Passes the same date range and fixed "0" as GetThirdPartyList, so the exported file
            // covers the same selection.
            results.getMe = oper.ExportThirdPartyList(dateFrom, dateTo, "0", out statusCode, out message);
            results.say.statusCode = statusCode;
            results.say.errMsg = message;
            return results;
        }
        
    }
}
