/*
 * Serves the OMS 2.0 REST operations by one of three routes: forwarding to a fresh instance of the
 * older OMS REST class, calling a data helper (CaseManageOper, UserLayerOper, UserRoleOper,
 * WorkFlowSupport), or doing the work inline. The data helpers report through errMsg and
 * statusCode out parameters, which are wrapped into Status, or into Results by Result together
 * with any returned list. Inline work creates case-management tables through the TableCreators
 * map, adds feedback columns with ALTER TABLE, and reads or rewrites the basic OMS config file.
 * Answers go back as JSON Messages built by Json, as Status or Results objects, or as plain
 * strings. The only state shared between calls is the static TableCreators map and the settings in
 * OMSConfig.basicConfig.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.OMS;
using CityServer.OMSNew.DAL;
using CityServer.OMSNew.Model;
using CityServer.OMSNew.Model.FeedBackInfo;
using CityServer.OMSNEW.WorkFlow;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Table = CityServer.OMS.CaseManager.Table;

namespace CityServer.OMSNew
{
    /// <summary>
    /// 运维管理2.0：案件管理的表、报表与流程（062的运维管理之上，新的表类型由本部分的 CaseManager.Access 创建），
    /// 设备台账与养护配置（CaseManageOper），图层角色与用户（DAL），登录与锁配置，地图分区（REST.Regions.cs）。
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class REST : IREST
    {
        /// <summary>
        /// Builds a new OMS REST instance on every read, so each forwarded call below works on its
        /// own object and nothing is carried between requests through it.
        /// </summary>
        private static CityServer.OMS.REST Oms
        {
            get { return new CityServer.OMS.REST(); }
        }

        /// <summary>
        /// Returns the first name in FLOW_USERS, or the error text DataBaseHelper reports if the
        /// query fails, so a single call shows whether the workflow database answers.
        /// </summary>
        public string test()
        {
            string error = "";
            string test = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out error));
            return error != "" ? error : test;
        }

        #region 2.0

        /// <summary>
        /// These forward their arguments to the OMS REST class, which builds the JSON response
        /// itself.
        /// </summary>
        public Message CM_Table_LoadTable(string filter) { return Oms.CM_Table_LoadTable(filter); }
        public Message CM_Table_LoadReports() { return Oms.CM_Table_LoadReports(); }
        public Message CM_Table_GetReport(string reportId, string vf) { return Oms.CM_Table_GetReport(reportId, vf); }
        public Message CM_Table_ReloadClauses(Stream requestStream) { return Oms.CM_Table_ReloadClauses(requestStream); }
        public Message CM_Flow_ReloadFlows() { return Oms.CM_Flow_ReloadFlows(); }
        public Message D_GetLayerListNew(string serviceName, bool expandAll) { return Oms.D_GetLayerList(serviceName); }

        /// <summary>
        /// 按表类型创建表并登记到工单表配置表
        /// </summary>
        public Message CM_Table_CreateTable(string tableType, string tableName, string alias)
        {
            CM_Table_CreateTableResult result = new CM_Table_CreateTableResult();
            Func<string, string, Table> create;
            // A null tableType is mapped to "" because Dictionary throws on a null key; "" matches
            // no entry and gets the unsupported-type message. The type is checked before the name,
            // so a request with both wrong reports only the type.
            if (!TableCreators.TryGetValue(tableType ?? "", out create))
            {
                result.message = "不支持的表类型: " + tableType;
                return Json(result);
            }
            if (string.IsNullOrWhiteSpace(tableName))
            {
                result.message = "表名不能为空";
                return Json(result);
            }
            try
            {
                // The creator gets the name and alias as given and returns the table description
                // sent back as tableInfo; any exception it throws becomes the message instead, and
                // success is not set.
                result.tableInfo = create(tableName, alias);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.message = ex.Message;
            }
            return Json(result);
        }

        /// <summary>
        /// Maps each supported table type name, matched exactly and case-sensitively, to the
        /// CaseManager.Access method that creates it; all eight take (name, alias). A new type
        /// needs only a new entry here with a method of that shape.
        /// </summary>
        private static readonly Dictionary<string, Func<string, string, Table>> TableCreators = new Dictionary<string, Func<string, string, Table>>
        {
            ["事件表"] = CaseManager.Access.CreateEventTable,
            ["工单表"] = CaseManager.Access.CreateCaseTable,
            ["工单反馈表"] = CaseManager.Access.CreateCaseFeedBackTable,
            ["台账表"] = CaseManager.Access.CreateAccountTable,
            ["养护台账表"] = CaseManager.Access.CreateMaintainAccountTable,
            ["养护任务表"] = CaseManager.Access.CreateMaintainTasksTable,
            ["养护反馈表"] = CaseManager.Access.CreateMaintainFeedbackTable,
            ["巡检反馈表"] = CaseManager.Access.CreatePatrolFeedbackTable,
        };

        /// <summary>
        /// 地图服务中图层的定义（字段、关系等）
        /// </summary>
        public Message CM_GetLayerMetaData(string serviceName, int layerID, bool expandAll)
        {
            try
            {
                // Looks up the map service by name, then the layer by ID; a missing layer gives a
                // message naming the ID, while a failed service lookup or any other exception is
                // returned as its own message.
                LayerDetails layer = GISServerK9ClientUtils.GetMapServiceInfoByName(serviceName).GetLayerDetails(layerID);
                if (layer == null)
                {
                    return Json(new BaseResult { message = "图层不存在：" + layerID });
                }
                return Json(new { success = true, root = layer });
            }
            catch (Exception ex)
            {
                return Json(new BaseResult { message = ex.Message });
            }
        }

        /// <summary>
        /// 图斑信息反馈表：巡检反馈表tableName，再加上反馈属性列表（TableField的JSON数组）中的字段
        /// </summary>
        public Message CM_AddGisFeedBackTable(string tableName, Stream requestStream)
        {
            CM_Table_CreateTableResult result = new CM_Table_CreateTableResult();
            try
            {
                List<TableField> fields;
                using (StreamReader reader = new StreamReader(requestStream, Encoding.UTF8))
                {
                    // The body must be a JSON array of TableField; a body of "null" deserializes
                    // to null and is replaced with an empty list, so the table is then created
                    // with no extra columns.
                    fields = JsonConvert.DeserializeObject<List<TableField>>(reader.ReadToEnd()) ?? new List<TableField>();
                }
                // Every field needs a name; a single blank name rejects the whole request before
                // any table is created.
                if (string.IsNullOrWhiteSpace(tableName) || fields.Any(f => string.IsNullOrWhiteSpace(f.name)))
                {
                    result.message = "表名与字段名不能为空";
                    return Json(result);
                }
                // The requested name is also used as the alias. The columns below go onto the Name
                // the creator returned.
                result.tableInfo = CaseManager.Access.CreatePatrolFeedbackTable(tableName, tableName);
                foreach (TableField field in fields)
                {
                    string err;
                    // Each field becomes a nullable column; doubling "]" keeps a name containing
                    // "]" inside its bracket quotes, e.g. a]b is written [a]]b]. The first failing
                    // ALTER stops the loop and returns its error, while the table and any columns
                    // already added remain.
                    DataBaseHelper.ExecuteNonQuery("alter table [" + result.tableInfo.Name.Replace("]", "]]") + "] add [" + field.name.Replace("]", "]]") + "] " + ColumnType(field.type) + " NULL",
                        ConnectionStringManager.WorkflowConnectionString, out err);
                    if (!string.IsNullOrEmpty(err))
                    {
                        result.message = err;
                        return Json(result);
                    }
                }
                // Success is set only after every column has been added.
                result.success = true;
            }
            catch (Exception ex)
            {
                result.message = ex.Message;
            }
            return Json(result);
        }

        /// <summary>
        /// Maps a field type to a SQL column type by exact, case-sensitive match: "int", "float"
        /// and "datetime" keep their names, and anything else, including null or "Int", becomes
        /// varchar(500).
        /// </summary>
        private static string ColumnType(string type)
        {
            switch (type)
            {
                case "int": return "int";
                case "float": return "float";
                case "datetime": return "datetime";
                default: return "varchar(500)";
            }
        }

        #endregion

        #region 自定义设备告警反馈

        /// <summary>
        /// Each operation in these regions creates a new CaseManageOper, which fills errMsg and
        /// statusCode; they are passed to Status unchanged, or to Result together with the returned
        /// list.
        /// </summary>
        public Results<EquipFeedBackInfo> EquipAllConfigInfo()
        {
            string errMsg, statusCode;
            return Result(new CaseManageOper().EquipAllConfigInfo(out errMsg, out statusCode), statusCode, errMsg);
        }

        public Status DeleteEquipAllConfigInfo(int id, string name)
        {
            string errMsg, statusCode;
            new CaseManageOper().DeleteEquipAllConfigInfo(id, name, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Status AddMaintainanceConfigure(Stream requestStream)
        {
            string errMsg, statusCode;
            new CaseManageOper().AddMaintainanceConfigure(requestStream, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Results<MConfigureInfo> SearchMaintainanceConfigure(string id, string yhID)
        {
            string errMsg, statusCode;
            return Result(new CaseManageOper().SearchMaintainanceConfigure(id, yhID, out errMsg, out statusCode), statusCode, errMsg);
        }

        public Status EditBroadHeading(Stream requestStream)
        {
            string errMsg, statusCode;
            new CaseManageOper().EditBroadHeading(requestStream, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Status CM_EditChildrenType(Stream requestStream)
        {
            string errMsg, statusCode;
            new CaseManageOper().CM_EditChildrenType(requestStream, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Status CM_AddorEditChildrenType(Stream requestStream)
        {
            string errMsg, statusCode;
            new CaseManageOper().CM_AddorEditChildrenType(requestStream, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Results<SqlIndexesConfigure> CM_SelectSQLIndexes(string labelName)
        {
            string errMsg, statusCode;
            return Result(new CaseManageOper().CM_SelectSQLIndexes(labelName, out errMsg, out statusCode), statusCode, errMsg);
        }

        public Status CM_ImplementSqlIndexes(string sqlCreate, string labelName)
        {
            string errMsg, statusCode;
            new CaseManageOper().CM_ImplementSqlIndexes(sqlCreate, labelName, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Status CM_Event_EditFlowNodeExtend(int flowNodeId, int flowID, int nodeId, string nodeExtend)
        {
            string errMsg, statusCode;
            new CaseManageOper().CM_Event_EditFlowNodeExtend(flowNodeId, flowID, nodeId, nodeExtend, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Results<CityWorkFlow.Entity.FlowCheckUser> CM_WMGetFlowUser(string NodeID, string flowID, string isCC)
        {
            string errMsg, statusCode;
            // isCC goes through IsTrue, so "1" or "true" in any case selects carbon-copy users and
            // every other value, null included, does not.
            List<CityWorkFlow.Entity.FlowCheckUser> users = new WorkFlowSupport().CM_WMGetFlowUser(NodeID, flowID, IsTrue(isCC), out errMsg, out statusCode);
            return Result(users, statusCode, errMsg);
        }

        public Message CM_Event_ReloadFlowNodes(string flowName) { return Oms.CM_Event_ReloadFlowNodes(flowName); }
        public Message CM_Event_GetFlowNode(int flowNodeId) { return Oms.CM_Event_GetFlowNode(flowNodeId); }
        public Message M_GetMenuByRole(string roleID, string roleName, string subSystemValue) { return Oms.M_GetMenuByRole(roleID, roleName, subSystemValue); }

        #endregion

        #region 设备台账配置

        public Results<EquiptQueryItem> EquipAllConfigInfoNew()
        {
            string errMsg, statusCode;
            return Result(new CaseManageOper().EquipAllConfigInfoNew(out errMsg, out statusCode), statusCode, errMsg);
        }

        public Status AddOrEditEquipContent(string id, string Name, string parentName, string type)
        {
            string errMsg, statusCode;
            new CaseManageOper().AddOrEditEquipContent(id, Name, parentName, type, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Status DeleteEquipConfig(string id)
        {
            string errMsg, statusCode;
            new CaseManageOper().DeleteEquipConfig(id, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Status StandBookConfig(Stream request)
        {
            string errMsg, statusCode;
            new CaseManageOper().StandBookConfig(request, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Status YH_DragAndDrop(Stream requestStream)
        {
            string errMsg, statusCode;
            new CaseManageOper().YH_DragAndDrop(requestStream, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        #endregion

        #region 图层字段与角色

        public Status SaveSourceDataFieldFilter(FieldDisplayModal data)
        {
            string errMsg, statusCode;
            // Rejects a missing body, or a service name that is blank or contains a character from
            // Path.GetInvalidFileNameChars such as '/', with status 1000 before CaseManageOper is
            // reached.
            if (data == null || string.IsNullOrWhiteSpace(data.serviceName) || data.serviceName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return new Status("1000", "服务名不正确");
            }
            new CaseManageOper().SaveSourceDataFieldFilter(data.fieldList, data.serviceName, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Results<string> GETSourceDataFieldFilter(string serviceName)
        {
            string errMsg, statusCode;
            return Result(new CaseManageOper().GETSourceDataFieldFilter(serviceName, out errMsg, out statusCode), statusCode, errMsg);
        }

        public Status RefreshLayerHideFields()
        {
            string errMsg, statusCode;
            new CaseManageOper().RefreshLayerHideFields(out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public List<UserLayerModal> GetLayerGroupRoleByMapName(string mapName)
        {
            return new UserLayerOper().GetLayerGroupRoleByMapName(mapName);
        }

        public WebGISGetLayerByLayerRoleResult W_GetLayerByLayerRole(string roleID, string subSystemValue)
        {
            // subSystemValue must contain at least one underscore, as in "WebGIS_Map"; otherwise
            // the role lookup is not attempted and success is false.
            if (string.IsNullOrEmpty(subSystemValue) || subSystemValue.IndexOf('_') < 0)
            {
                return new WebGISGetLayerByLayerRoleResult { success = false, message = "子系统值应为 <子系统>_<地图服务名>" };
            }
            return new UserLayerOper().W_GetLayerByLayerRole(roleID, subSystemValue);
        }

        /// <summary>
        /// 图层角色树的一个图层（062的运维管理所建）
        /// </summary>
        public WebGISGetLayerByLayerRoleItem GetLayerByLayerRole(string mapServerName, MapServiceInfo mapService, LayerInfo layer, DataRow[] selectedRows)
        {
            return Oms.GetLayerByLayerRole(mapServerName, mapService, layer, selectedRows);
        }

        public Results<CityWorkFlow.Entity.GroupsAndStaffUser> GetGroupsAndStaffUserTree(string type)
        {
            string errMsg, statusCode;
            return Result(new WorkFlowSupport().GetGroupsAndStaffUserTree(type, out errMsg, out statusCode), statusCode, errMsg);
        }

        public List<UserByLayerRoleModal> W_GetUserByLayerRole(string roleID)
        {
            return new UserLayerOper().W_GetUserByLayerRole(roleID);
        }

        public Message W5_AddPageUI(Stream stream) { return Oms.W5_AddPageUI(stream); }

        public string UserRoleDataMigrate(string oldDb, string newDb)
        {
            return new UserRoleOper().UserRoleDataMigrate(oldDb, newDb);
        }

        public Status UpdateDragUser(int dragIndex, int hoverIndex)
        {
            string errMsg, statusCode;
            new UserRoleOper().UpdateDragUser(dragIndex, hoverIndex, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        #endregion

        #region 登录密码与锁配置

        public Results<LoginPwdParams> GetLoginPwdParams()
        {
            string errMsg, statusCode;
            return Result(new CaseManageOper().GetLoginPwdParams(out errMsg, out statusCode), statusCode, errMsg);
        }

        public Status ChangeJsonValue(string jsonKey, string jsonValue)
        {
            string errMsg, statusCode;
            // Requires as many comma-separated values as keys: "a,b" with "1" gives 2 against 1
            // and status 1001. A null value counts as "", which splits into one element, so a
            // single key with a null value passes.
            if (string.IsNullOrEmpty(jsonKey) || jsonKey.Split(',').Length != (jsonValue ?? "").Split(',').Length)
            {
                return new Status("1001", "参数名与参数值个数不一致");
            }
            new CaseManageOper().ChangeJsonValue(jsonKey, jsonValue, out errMsg, out statusCode);
            return new Status(statusCode, errMsg);
        }

        public Results<string> GetDBPwd(string adminPwd, string dbPwd, string keyID)
        {
            string errMsg, statusCode;
            return Result(new CaseManageOper().GetDBPwd(adminPwd, dbPwd, keyID, out errMsg, out statusCode), statusCode, errMsg);
        }

        /// <summary>
        /// 锁时间配置：运维管理基本配置（OMS/OMSConfig.txt）的使用时间间隔与管理员登录错误次数
        /// </summary>
        public string GetLockInfo()
        {
            // Only the usage interval and the admin error-login count are serialized, and as a
            // JSON string rather than a Message, so settings such as loginName stay out of the
            // answer.
            BasicConfig config = OMSConfig.basicConfig;
            return JsonConvert.SerializeObject(new { time = config.time, adminErrorLoginCount = config.adminErrorLoginCount });
        }

        public string GetauIDCheck()
        {
            // Sends the setting's text in lower case, so a bool True goes out as "true".
            return OMSConfig.basicConfig.auIDCheck.ToString().ToLower();
        }

        public string GetcookieVerification()
        {
            return OMSConfig.basicConfig.cookieVerification.ToString().ToLower();
        }

        /// <summary>
        /// 由管理员账号（loginName）改运维管理基本配置中的项（逗号分隔的名与值）
        /// </summary>
        public Status ChangeLockInfo(string jsonKey, string jsonValue, string loginName)
        {
            BasicConfig config = OMSConfig.basicConfig;
            // The caller's loginName must equal the configured admin loginName exactly, case
            // included, or nothing is changed.
            if (loginName != config.loginName)
            {
                return new Status("1002", "只有管理员可以修改锁配置");
            }
            string[] keys = (jsonKey ?? "").Split(',');
            string[] values = (jsonValue ?? "").Split(',');
            if (string.IsNullOrEmpty(jsonKey) || keys.Length != values.Length)
            {
                return new Status("1001", "参数名与参数值个数不一致");
            }
            // The config becomes a JObject so keys can be matched to property names as text; the
            // first key with no such property returns 1003 before anything is written, so a
            // request changes either every named setting or none.
            JObject obj = JObject.FromObject(config);
            for (int i = 0; i < keys.Length; i++)
            {
                if (obj.Property(keys[i]) == null)
                {
                    return new Status("1003", "没有配置项：" + keys[i]);
                }
                // Values are stored as strings; ToObject converts each back to its property's type
                // when the object is rebuilt, e.g. "5" to 5 for an int property.
                obj[keys[i]] = values[i];
            }
            BasicConfig changed = obj.ToObject<BasicConfig>();
            // The folder is created first so the write does not fail when it is absent; the file
            // is then rewritten whole as indented JSON in UTF-8 without a byte order mark.
            Directory.CreateDirectory(Path.GetDirectoryName(OMSConfig.file));
            File.WriteAllText(OMSConfig.file, JsonConvert.SerializeObject(changed, Formatting.Indented), new UTF8Encoding(false));
            return new Status("0000", "");
        }

        #endregion

        #region 流程更新

        public string WMUpdateFlowUser(int NodeID, int flowID, string isCC, List<NodeInfo.RoleLists> rolelist)
        {
            // A null role list is replaced with an empty one, and the helper's result is returned
            // in its string form.
            return CaseManageOper.WMUpdateFlowUserInfo(NodeID, flowID, IsTrue(isCC), rolelist ?? new List<NodeInfo.RoleLists>()).ToString();
        }

        #endregion

        #region 登录分析

        public Results<LoginAnalysisModal> LoginAnalysis(string modal, string startTime, string endTime)
        {
            string errMsg, statusCode;
            DateTime start, end;
            // Only the "customize" mode with a non-blank startTime is checked: both times must
            // parse and endTime must not be earlier than startTime, else 1001 with no list. Other
            // modes pass the times on unchecked, and a null modal goes on as "".
            if (modal == "customize" && !string.IsNullOrWhiteSpace(startTime) && (!DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end) || end < start))
            {
                return Result<LoginAnalysisModal>(null, "1001", "时间段不正确");
            }
            return Result(new CaseManageOper().GetLoginAnalysis(modal ?? "", startTime, endTime, out errMsg, out statusCode), statusCode, errMsg);
        }

        #endregion

        #region 一张图库与初始化日志

        public Message S_GetInitDBLog(string label) { return Oms.S_GetInitDBLog(); }
        public Message S_DeleteInitDBLog(string label) { return Oms.S_DeleteInitDBLog(); }

        #endregion

        #region 未写：树中没有任何代码说明它们读写什么（见README）

        public string UpgradeDatabase(int stepID, string patrol) { throw NotWritten(); }
        public Results<string> ModifyPath(string path) { throw NotWritten(); }
        public string GetIsNeedUpgrade(string path) { throw NotWritten(); }
        public Results<NodeInfo.GeneralModal> GetGeneralWebList() { throw NotWritten(); }
        public int GetNodeValue(string key) { throw NotWritten(); }
        public Status EditNodeValue(string key, string value) { throw NotWritten(); }
        public Message D_ImportSecondLevelDataDictionary(Stream requestStream, string nodeID) { throw NotWritten(); }
        public Message S_CreateSqlScript(Stream stream) { throw NotWritten(); }
        public Message S_CreateMenu() { throw NotWritten(); }
        public Message ExportMapConfig(string solutionId) { throw NotWritten(); }
        public Message ImportMapConfig(Stream stream, string solutionId) { throw NotWritten(); }
        public Message UploadAPK(string userName, string fileName, Stream stream) { throw NotWritten(); }
        public Message GetAPKDatas(string uploadStart, string uploadEnd, string startTime, string endTime, string query) { throw NotWritten(); }
        public Stream DownAPK(string id) { throw NotWritten(); }
        public Message UpdateAPK(int status, string id) { throw NotWritten(); }
        public Message GetAPKUrl() { throw NotWritten(); }

        #endregion

        #region 公共

        /// <summary>
        /// 把请求写入运维管理的操作日志（062的运维管理所记）
        /// </summary>
        public void RecordInputString()
        {
            Oms.RecordInputString();
        }

        private static WebFaultException NotWritten()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        private static bool IsTrue(string value)
        {
            // "1", "true" and "TRUE" give true; "0", "yes", "" and null give false.
            return value == "1" || "true".Equals(value, StringComparison.OrdinalIgnoreCase);
        }

        private static Message Json(object result)
        {
            // Serializes with Json.NET's default settings and sends the text as a UTF-8 JSON body.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        private static Results<T> Result<T>(List<T> list, string statusCode, string errMsg)
        {
            // say always carries the helper's status code and message; with a list, getMe holds it
            // and totalRcdNum is its Count, e.g. 3 rows give 3. A null list leaves both unset,
            // which is how LoginAnalysis answers a rejected time range.
            Results<T> result = new Results<T>();
            result.say = new Status(statusCode, errMsg);
            if (list != null)
            {
                result.getMe = list;
                result.totalRcdNum = list.Count;
            }
            return result;
        }

        #endregion
    }
}
