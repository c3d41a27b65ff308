/*
 * Reads workflow and work-order configuration from the database and turns it into node-name lists
 * and FlowNodeMeta descriptions (field groups, empty or loaded values, assist modules) for
 * callers. The node-name methods query the flow control, node and case tables, and
 * GetFlowNodeNameListDetail combines the doing, done and full node lists for one case. The
 * metadata methods load field configuration, pass it through TableSchemaOverride and ToolMethod
 * grouping, and pair each field with a TableValue. Business metadata can be cached in Redis as
 * JSON under a key built from business type and event name; the on/off switch is fixed once by the
 * static constructor, and RefreshBizMetaDataCache skips any cached copy and rewrites it. Public
 * methods report through statusCode and errMsg out parameters, set to "0000" and empty on success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Robot;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowModel.Entity;
using CityWorkFlow.Arithmetic;
using CityWorkFlow.Module;
using CityServer.Lawer;
using Redis = CityServer.Lawer.Redis;

namespace TelnoDex
{
    public partial class FlowConfigOper
    {
        /// <summary>
        /// BizMetadata是否启用缓存
        /// </summary>
        private static readonly bool enableBizMetaDataCache;

        /// <summary>
        /// 默认标识列的列名
        /// </summary>
        public const string DEFAULT_IDENTITY_NAME = "ID";

        static FlowConfigOper()
        {
            // Both conditions must hold. Because && short-circuits, the dictionary value is not
            // read when the Redis cache reports itself unavailable.
            enableBizMetaDataCache = Redis.Cache.IsCacheAvailable() && WorkFlowSupport.getDataDictValue("EnableBizMetaDataCache") == "1";
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value can be placed between '...' in the SQL text
            // built below; for example a'b becomes a''b. Null stays null, and both string.Format
            // and + concatenation turn null into empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 刷新BizMetadata数据缓存
        /// </summary>
        /// <param name="bizMetaDataDict"></param>
        /// <returns></returns>
        public static List<string> RefreshBizMetaDataCache(Dictionary<string, FlowCenterData> bizMetaDataDict)
        {
            // Returns one progress line per dictionary entry after a fixed header line, so callers
            // get a readable report rather than an exception. For example, entry A that caches and
            // entry B with no TableName give the header, "[Success]-A" and "[Failure]-B
            // (EX2001：业务对应的事件主表需要配置)".
            List<string> resultList = new List<string>();
            resultList.Add("====== Begin Cache BizMetaData ======");
            // With caching disabled, nothing is queried and the report holds only the header and
            // this notice.
            if (!enableBizMetaDataCache)
            {
                resultList.Add("BizMetaData缓存不可用，请检查相关配置！");
                return resultList;
            }
            if (bizMetaDataDict == null || bizMetaDataDict.Count == 0)
            {
                resultList.Add("没有BizMetaData数据需要缓存！");
                return resultList;
            }

            // Reused across iterations; each ValidateParameter call overwrites it, so it only
            // describes the current entry.
            string errMsg = null;
            foreach (var item in bizMetaDataDict)
            {
                FlowCenterData flowCenterData = item.Value;
                string statusCode;
                // A failed entry is reported and skipped, so one bad entry does not stop the
                // others.
                if (!ValidateParameter(flowCenterData, out statusCode, out errMsg))
                {
                    resultList.Add(string.Format("[Failure]-{0} ({1})", item.Key, errMsg));
                    continue;
                }

                try
                {
                    // The private overload always queries fresh data and returns true only when
                    // the Redis insert reports success. Both empty query results and a failed
                    // insert become the same failure text.
                    string result = RefreshBizMetaDataCache(flowCenterData) ? "[Success]-" + item.Key : string.Format("[Failure]-{0} ({1})", item.Key, "未查询到表单或缓存失败");
                    resultList.Add(result);
                }
                catch (Exception e)
                {
                    // Exceptions from the query or the cache are caught per entry, so the loop
                    // always continues to the next key.
                    resultList.Add(string.Format("[Failure]-{0} ({1})", item.Key, e.Message));
                }
            }
            return resultList;
        }

        /// <summary>
        /// 获取流程节点名称列表
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetFlowNodeNameList(string flowName, string caseNo, string nodeName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Default query: every node of the active flow (流程状态 = 1) with this name, in 序号 order.
            // Because the node table is left-joined, a flow with no nodes gives a row without a
            // node name, which the loop below drops.
            string querySql = string.Format(@"select t2.* from dbo.FLOWCTRLTBL t1
                          left join dbo.FLOWNODE t2 on t1.流程ID=t2.流程ID
                          where t1.流程状态 = 1 and t1.流程名称 = '{0}' order by t2.序号 asc", EscapeSqlValue(flowName));
            // With both a case and a node, the list keeps the nodes at or before the given node
            // that the case has a LANDFLOWGLOB row for, plus every node after the given node. With
            // nodes 序号 1–4, the given node at 2 and case rows for 1 and 2, the result is 1,2,3,4;
            // with a case row only for 2 it is 2,3,4. If the node name is not in the flow, the t4
            // columns are null, neither branch is true and no nodes come back. distinct removes
            // repeats when a case has several rows for one activity.
            if (!string.IsNullOrWhiteSpace(caseNo) && !string.IsNullOrWhiteSpace(nodeName))
            {
                querySql = string.Format(@"select distinct t2.* from dbo.FLOWCTRLTBL t1
                                      left join dbo.FLOWNODE t2 on t1.流程ID=t2.流程ID
                                      left join dbo.LANDFLOWGLOB t3 on t3.活动ID = t2.活动ID and t3.流程ID = t2.流程ID and t3.案件编号 = '{0}'
                                      left join dbo.FLOWNODE t4 on t1.流程ID=t4.流程ID and t4.节点名称 = '{1}' 
                                      where t1.流程状态 = 1 and t1.流程名称 = '{2}' and ((t3.活动ID is not null and t4.序号 >= t2.序号) or t4.序号 < t2.序号)  order by t2.序号 asc",
                                      EscapeSqlValue(caseNo), EscapeSqlValue(nodeName), EscapeSqlValue(flowName));
            }

            List<string> list = new List<string>();
            DataTable cursor = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            // A null table or any error text counts as failure; the database message is replaced
            // by the fixed EX2001 text.
            if (cursor == null || errMsg != "")
            {
                errMsg = "EX2001：无法获取该流程的相关办理节点，请联系开发人员";
                statusCode = "2001";
                return null;
            }
            foreach (DataRow row in cursor.Rows)
            {
                // Rows whose node name converts to an empty string are skipped, so the list holds
                // only named nodes.
                if (DBTool.ToString(row["节点名称"]) != "")
                    list.Add(DBTool.ToString(row["节点名称"]));
            }
            return list;
        }

        /// <summary>
        /// 获取流程节点名称列表明细
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<List<string>> GetFlowNodeNameListDetail(string flowName, string caseNo, string nodeName, out string statusCode, out string errMsg)
        {
            List<List<string>> outerList = new List<List<string>>();
            // The result has three entries in this order: doing nodes, done nodes and the flow's
            // node list. A case with no doing nodes still gets an empty first list. A failed
            // done-node lookup gives null with its status.
            Dictionary<string, List<string>> userDict = EventMethod.GetDoingNodeNames(new List<string>() { caseNo });
            List<string> doingList = new List<string>();
            // A case with no doing nodes is missing from the dictionary, which is why the empty
            // default list is kept.
            if (userDict.ContainsKey(caseNo))
            {
                doingList = userDict[caseNo];
            }
            outerList.Add(doingList);
            List<string> returnList = GetFlowDoneNodeNameList(flowName, caseNo, nodeName, out statusCode, out errMsg);
            if (returnList == null)
                return null;
            //获取已办节点，需要把正在办理的办理移除
            returnList.RemoveAll(item => doingList.Contains(item));
            outerList.Add(returnList);
            // Unlike the done lookup, a failure here does not return null; the third entry is then
            // null and the status holds "2001".
            List<string> noDoingList = GetFlowNodeNameList(flowName, caseNo, nodeName, out statusCode, out errMsg);
            outerList.Add(noDoingList);
            return outerList;
        }

        /// <summary>
        /// 获取流程已办的节点名称列表
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetFlowDoneNodeNameList(string flowName, string caseNo, string nodeName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Finds the 活动ID of the named node in the active flow. A scalar that converts to zero
            // or below is treated as not found.
            string sqlStr = @"select T.[活动ID] from [FLOWNODE] T join FLOWCTRLTBL T1 
                                   on T.流程ID=T1.流程ID
                                   where  T1.流程名称='" + EscapeSqlValue(flowName) + @"' and T1.流程状态=1
                                   and T.[节点名称]='" + EscapeSqlValue(nodeName) + @"'";
            int actId = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlStr));
            if (actId <= 0)
            {
                errMsg = "EX3001：无法获取该节点的活动ID，请联系开发人员";
                statusCode = "3001";
                return null;
            }
            string actNodeName = nodeName;
            // The reference node and comparison decide how far the done list reaches. With no
            // successor, done nodes are those the case visited at or before the named node.
            string filterSql = "t4.序号 >= t2.序号";
            MwFlowNode[] nextActives = FlowManage.GetNextActives(actId);
            //此节点还存在下一节点
            if (nextActives != null && nextActives.Length > 0)
            {
                // Only the first successor is used. With nodes 序号 1–4, the named node at 2 and
                // successor 3, the filter "t4.序号 > t2.序号" keeps visited nodes with 序号 below 3,
                // which are 1 and 2.
                actNodeName = nextActives[0].Name;
                filterSql = "t4.序号 > t2.序号";
            }
            // The condition requires a LANDFLOWGLOB row for this case, so only nodes the case has
            // actually been through are returned.
            string querySql = @"select distinct t2.* from dbo.FLOWCTRLTBL t1
                            left join dbo.FLOWNODE t2 on t1.流程ID=t2.流程ID
                            left join dbo.LANDFLOWGLOB t3 on t3.活动ID = t2.活动ID and t3.流程ID = t2.流程ID and t3.案件编号 = '" + EscapeSqlValue(caseNo) + @"'
                            left join dbo.FLOWNODE t4 on t1.流程ID=t4.流程ID and t4.节点名称 = '" + EscapeSqlValue(actNodeName) + @"' 
                            where t1.流程状态 = 1 and t1.流程名称 = '" + EscapeSqlValue(flowName) + @"' and (t3.活动ID is not null and " + @filterSql + @")  order by t2.序号 asc";

            List<string> list = new List<string>();
            DataTable cursor = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            if (cursor == null || errMsg != "")
            {
                errMsg = "EX2001：无法获取该流程的相关办理节点，请联系开发人员";
                statusCode = "2001";
                return null;
            }
            foreach (DataRow row in cursor.Rows)
            {
                if (DBTool.ToString(row["节点名称"]) != "")
                    list.Add(DBTool.ToString(row["节点名称"]));
            }

            // The named node is appended when the query did not return it. It therefore always
            // appears, and it sits at the end rather than in 序号 order.
            if (!list.Contains(nodeName))
            {
                list.Add(nodeName);
            }
            return list;
        }

        /// <summary>
        /// 获取流程节点表配置信息 
        /// eventCode非空时，数据库中拥有进行插值
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FlowNodeMeta> GetFlowNodeMeta(string flowName, string nodeName, out string statusCode, out string errMsg, string eventCode = "")
        {
            statusCode = "0000";
            errMsg = "";

            List<FlowNodeMeta> flowNodeMetas = new List<FlowNodeMeta>();
            // "where 1=1" lets each optional filter be appended with " and". With both names
            // blank, top 1 returns whichever configuration row the database yields first.
            string querySql = @"select top 1 * from 工单流程节点配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(flowName))
                querySql += string.Format(" and 流程名称 = '{0}'", EscapeSqlValue(flowName));
            if (!string.IsNullOrWhiteSpace(nodeName))
                querySql += string.Format(" and 节点名称 = '{0}'", EscapeSqlValue(nodeName));

            List<FlowInfoConfig> configList = new List<FlowInfoConfig>();
            DataTable cursor = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            // A missing row gives 1001 and replaces any database error text with the fixed EX1001
            // message.
            if (cursor == null || cursor.Rows.Count == 0)
            {
                statusCode = "1001";
                errMsg = "EX1001：流程信息未配置，无法查询到对应信息";
                return null;
            }
            foreach (DataRow row in cursor.Rows)
            {
                FlowInfoConfig config = new FlowInfoConfig();
                config.FlowName = row["流程名称"].ToString();
                config.NodeName = row["节点名称"].ToString();
                config.TableName = row["表名"].ToString();
                config.FieldGroup = row["字段集"].ToString();
                configList.Add(config);
            }
            if (configList.Count < 1)
                return null;
            // A configuration without a table name returns null while statusCode is still "0000",
            // so callers must check for null and not only the status.
            if (string.IsNullOrWhiteSpace(configList[0].TableName))
                return null;
            List<FieldSchema> fieldSchemaList = new List<FieldSchema>();
            // Field configuration is loaded only when a field set is configured. Otherwise the
            // list stays empty and TableSchemaOverride receives an empty list.
            if (!string.IsNullOrWhiteSpace(configList[0].FieldGroup))
            {
                DataTable fieldCursor = ToolMethod.DTTableFieldConfigQuery(configList[0].TableName, configList[0].FieldGroup);
                // A field set that matches no field rows is reported as 1002 rather than giving an
                // empty schema.
                if (fieldCursor == null || fieldCursor.Rows.Count == 0)
                {
                    statusCode = "1002";
                    errMsg = "EX1002：流程信息已配置，但缺少对表字段的配置";
                    return null;
                }
                foreach (DataRow row in fieldCursor.Rows)
                {
                    FieldSchema fs = GetFieldSchemaByDataRow(row);
                    fieldSchemaList.Add(fs);
                }
            }
            // The list returned by TableSchemaOverride replaces the loaded one. Both the groups
            // and the value list below are built from it.
            fieldSchemaList = TableSchemaOverride(configList[0], fieldSchemaList);
            List<SchemaGroup> groupList = new List<SchemaGroup>();
            groupList = ToolMethod.GetSchemaGroupByFieldSchema(fieldSchemaList);
            FlowNodeMeta meta = new FlowNodeMeta();
            meta.Groups = groupList;
            flowNodeMetas.Add(meta);
            DataRow targetRow = null;   //目标事件对应的事件数据
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                // The table name comes from the configuration row and is placed in the SQL
                // unquoted. Only the event code is escaped.
                string eveSql = "select * from " + configList[0].TableName + " where 事件编号 = '" + EscapeSqlValue(eventCode) + "'";
                try
                {
                    // Query errors are swallowed, so a failed or empty lookup leaves targetRow
                    // null and all values empty.
                    DataTable eveCursor = DatabaseHelper.Instance.ExecuteDataTable(eveSql);
                    if (eveCursor != null && eveCursor.Rows.Count > 0)
                    {
                        targetRow = eveCursor.Rows[0];
                    }
                }
                catch (Exception e)
                {
                }
            }
            List<TableValue> tableValues = new List<TableValue>();
            foreach (FieldSchema fs in fieldSchemaList)
            {
                TableValue tv = new TableValue();
                tv.FieldName = fs.FieldName;

                // When an event row was found, every schema field name must exist as a column of
                // that table, because the DataRow indexer throws for an unknown column name.
                tv.FieldValue = targetRow == null ? "" : DBTool.ToString(targetRow[tv.FieldName]);
                tableValues.Add(tv);
            }
            meta.Values = tableValues;
            return flowNodeMetas;
        }
        /// <summary>
        /// Checks in a fixed order and reports only the first problem. FlowName and NodeName go
        /// through ProcessSqlStr (status 1000, with the offending text in the message), then a
        /// non-blank TableName is required (status 2001).
        /// </summary>
        private static bool ValidateParameter(FlowCenterData data, out string statusCode, out string errMsg)
        {
            if (!ProcessSqlStr(data.FlowName))
            {
                statusCode = "1000";
                errMsg = data.FlowName + "中存在非法字符！";
                return false;
            }
            if (!ProcessSqlStr(data.NodeName))
            {
                statusCode = "1000";
                errMsg = data.NodeName + "中存在非法字符！";
                return false;
            }
            if (string.IsNullOrWhiteSpace(data.TableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：业务对应的事件主表需要配置";
                return false;
            }
            statusCode = "0000";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// Decides whether metadata is worth caching: true for a null or empty list, or when the
        /// first entry has no values. Only the first entry is inspected.
        /// </summary>
        private static bool IsEmpty(List<FlowNodeMeta> flowNodeMetas)
        {
            if (flowNodeMetas == null || flowNodeMetas.Count == 0)
            {
                return true;
            }

            FlowNodeMeta flowNodeMeta = flowNodeMetas[0];
            return flowNodeMeta.Values == null || flowNodeMeta.Values.Count == 0;
        }

        public static string GetBizMetaDataCacheKey(FlowCenterData flowCenterData)
        {
            // For example, business type A and event name B give "flownodemeta:A:B". FlowName and
            // NodeName are not part of the key, so requests that differ only in those share one
            // cache entry.
            return "flownodemeta:" + flowCenterData.BusinessType + ":" + flowCenterData.EventName;
        }

        public List<FlowNodeMeta> GetBizMetaData(FlowCenterData data, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Validation failure returns null with the status and message set by
            // ValidateParameter. On success the status stays "0000".
            if (!ValidateParameter(data, out statusCode, out errMsg))
            {
                return null;
            }

            bool isCacheRefreshed;
            // Normal reads may be served from the cache. The refresh flag is not used on this
            // path.
            return GetBizMetaData(data, false, out isCacheRefreshed);
        }

        private static bool RefreshBizMetaDataCache(FlowCenterData data)
        {
            bool isCacheRefreshed;
            // Forces a database query and cache write. The returned metadata is discarded; only
            // whether the insert succeeded is reported.
            GetBizMetaData(data, true, out isCacheRefreshed);
            return isCacheRefreshed;
        }

        /// <summary>
        /// Read path: when caching is on and not bypassed, a hit returns the deserialized JSON
        /// without touching the database, and a miss is logged. In every other case the data is
        /// queried, and when caching is on, non-empty results are written back. isCacheRefreshed
        /// becomes true only when that insert reports success.
        /// </summary>
        private static List<FlowNodeMeta> GetBizMetaData(FlowCenterData data, bool ignoreCachedData, out bool isCacheRefreshed)
        {
            isCacheRefreshed = false;

            string cacheKey = GetBizMetaDataCacheKey(data);
            if (enableBizMetaDataCache && !ignoreCachedData)
            {
                if (Redis.Cache.ContainsKey(cacheKey))
                {
                    string cachedBizMetaData = Redis.Cache.GetT<string>(cacheKey);
                    // Each hit deserializes new objects, so callers can change the returned list
                    // without affecting the cached JSON.
                    return JsonConvert.DeserializeObject<List<FlowNodeMeta>>(cachedBizMetaData);
                }
                else
                {
                    AppUtil.WriteLog("[Cache Miss]: " + cacheKey);
                }
            }

            List<FlowNodeMeta> flowNodeMetas = QueryBizMetaData(data);
            if (enableBizMetaDataCache)
            {
                // Empty results are not stored, so a later call queries the database again instead
                // of reusing an empty entry.
                if (IsEmpty(flowNodeMetas))
                {
                    AppUtil.WriteLog("[Not caching]: " + cacheKey + " (Empty data)");
                }
                else
                {
                    isCacheRefreshed = Redis.Cache.InsertT<string>(cacheKey, JsonConvert.SerializeObject(flowNodeMetas));
                }
            }

            return flowNodeMetas;
        }

        private static List<FlowNodeMeta> QueryBizMetaData(FlowCenterData data)
        {
            List<FlowNodeMeta> flowNodeMetas = new List<FlowNodeMeta>();
            FlowNodeMeta flowNodeMeta = new FlowNodeMeta();
            List<FieldSchema> fieldSchemaList = new List<FieldSchema>();
            List<TableValue> tableValues = new List<TableValue>();
            // IsCreate == 2, or both names equal to "", selects the schema from the table name and
            // field group. Any other case, including names that are null rather than empty, takes
            // the flow-node path.
            if (data.IsCreate == 2 || (data.FlowName == "" && data.NodeName == ""))
            {
                fieldSchemaList = ToolMethod.GetFieldSchemaByTableName(data.TableName, data.FieldGroup);
                flowNodeMeta.Groups = ToolMethod.GetSchemaGroupByFieldSchema(fieldSchemaList);
                flowNodeMetas.Add(flowNodeMeta);
            }
            else
            {
                fieldSchemaList = ToolMethod.GetFieldSchemaByFlowNode(data.FlowName, data.NodeName);
                flowNodeMeta.Groups = ToolMethod.GetSchemaGroupByFieldSchema(fieldSchemaList);
                flowNodeMetas.Add(flowNodeMeta);
            }
            // Business metadata carries no record data. Each field gets an empty string value so
            // Values lines up one-to-one with the schema.
            foreach (FieldSchema fieldSchema in fieldSchemaList)
            {
                TableValue tableValue = new TableValue();
                tableValue.FieldName = fieldSchema.FieldName;
                tableValue.FieldValue = "";
                tableValues.Add(tableValue);
            }
            flowNodeMeta.Values = tableValues;
            List<AssistModule> moduleList = ToolMethod.GetEventAssistModule(data.EventName, false);
            flowNodeMeta.Modules = moduleList;
            return flowNodeMetas;
        }

        /// <summary>
        /// 根据事件编号获取事件数据，用于在程序中模拟表所获取的数据结论
        /// </summary>
        /// <param name="item"></param>
        /// <param name="userID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<DealFlowInfo> GetEventMetaData(EventItem item, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            bool isValid = true;
            // Event code, main table and event name are each checked with ProcessSqlStr. The first
            // failure returns status 1000 naming the rejected text.
            isValid = ProcessSqlStr(item.EventCode);
            if (!isValid)
            {
                statusCode = "1000";
                errMsg = item.EventCode + "中存在非法字符！";
                return null;
            }
            isValid = ProcessSqlStr(item.EventMainTable);
            if (!isValid)
            {
                statusCode = "1000";
                errMsg = item.EventMainTable + "中存在非法字符！";
                return null;
            }
            isValid = ProcessSqlStr(item.EventName);
            if (!isValid)
            {
                statusCode = "1000";
                errMsg = item.EventName + "中存在非法字符！";
                return null;
            }
            string querySql = "";
            List<DealFlowInfo> dealFlowInfo = new List<DealFlowInfo>();         //函数返回结果
            DealFlowInfo dealFlowInfoItem = new DealFlowInfo();                 //单个数据项
            FlowNodeMeta flowNodeMetaItem = new FlowNodeMeta();                 //单个事件信息
            List<FieldSchema> fieldSchemaList = new List<FieldSchema>();        //节点事件表的字段信息
            List<TableValue> tableValues = new List<TableValue>();              //表数据结果
            // A blank main table is looked up by event name and business type and written back
            // into the caller's item, so the item is changed by this call.
            if (string.IsNullOrWhiteSpace(item.EventMainTable))
            {
                querySql = "select 事件主表 from 工单事件配置表 where 事件名称 = '" + EscapeSqlValue(item.EventName) + "' and 业务类型 = '" + EscapeSqlValue(item.BusinessType) + "'";
                item.EventMainTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(querySql));
            }
            if (string.IsNullOrWhiteSpace(item.EventMainTable))
            {
                statusCode = "2001";
                errMsg = "EX2001：业务对应的事件主表需要配置";
                return null;
            }
            try
            {
                // Requires at least one configuration row for the event name. A null table or no
                // rows makes the indexing throw, and that becomes the EX2001 return. The item's
                // FieldGroup is overwritten from the first row.
                querySql = string.Format("select * from 工单事件配置表 where 事件名称 = '{0}'", EscapeSqlValue(item.EventName));
                DataTable cursor = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
                if (cursor.Columns.Contains("显示字段集"))
                {
                    item.FieldGroup = cursor.Rows[0]["显示字段集"].ToString();
                }   
                if (cursor.Columns.Contains("前端处理视图"))
                {
                    dealFlowInfoItem.WebDealView = cursor.Rows[0]["前端处理视图"].ToString();
                }
            }
            catch (Exception e)
            {
                statusCode = "2001";
                errMsg = "EX2001：数据库缺少显示字段集配置";
                return null;
            }
            try
            {
                // Any node of a flow linked to the event that has a non-empty 反馈名称 and 反馈显示到事件 = 1
                // marks the item as having feedback. A count of zero leaves IsFeedback untouched.
                querySql = string.Format(@"select t2.* from dbo.工单事件流程配置表 t1,dbo.工单流程节点配置表 t2
                                        where t1.事件名称 = '{0}'
                                        and t1.流程名称=t2.流程名称
                                        and t2.反馈名称 <> ''
                                        and t2.反馈显示到事件 = 1", EscapeSqlValue(item.EventName));
                int count = DatabaseHelper.Instance.GetRecordCount(querySql, out errMsg);
                if (count > 0 && errMsg == "")
                {
                    dealFlowInfoItem.IsFeedback = 1;
                }
            }
            catch (Exception e)
            {
                statusCode = "2001";
                errMsg = "EX2001：该事件的反馈查询配置有问题，请联系系统管理员";
                return null;
            }
            // The event section is built from the main table with the field group just read, and
            // its values come from the event's own record.
            fieldSchemaList = ToolMethod.GetFieldSchemaByTableName(item.EventMainTable, item.FieldGroup);
            flowNodeMetaItem.Groups = ToolMethod.GetSchemaGroupByFieldSchema(fieldSchemaList);
            tableValues = ToolMethod.GetEventTableValue(item.EventMainTable, item.EventCode, item.FieldGroup);
            flowNodeMetaItem.Modules = ToolMethod.GetEventAssistModule(item.EventName, true);
            flowNodeMetaItem.Values = tableValues;
            // Adds the 表格样式 column as varchar(50) when it is missing, so the select below has a
            // column to read. Failures while adding it are ignored.
            if (!DatabaseHelper.Instance.ExistColumn("工单表配置表", "表格样式", out errMsg))
            {
                string[] tables = { "工单表配置表" };
                string[] columns = { "表格样式" };
                string[] columnTypes = { "varchar(50)" };
                try
                {
                    DatabaseHelper.Instance.InsertColumn(tables, columns, columnTypes, ref errMsg);
                }
                catch (Exception e)
                {
                }
            }
            querySql = string.Format("select 表格样式 from 工单表配置表 where 表名 = '{0}'", EscapeSqlValue(item.EventMainTable));
            object cssObj = DatabaseHelper.Instance.ExecuteScalar(querySql, out errMsg);
            string ccsStr = DBTool.ToString(cssObj);
            dealFlowInfoItem.ShowCss = ccsStr;
            dealFlowInfoItem.EventInfo = flowNodeMetaItem;

            //事件流程处理
            string dealFlowSql = "";
            // Same schema step for 显示顺序, which the ordered queries below sort by. The result of
            // the ALTER is not checked.
            bool exist = DatabaseHelper.Instance.ExistColumn("工单事件流程配置表", "显示顺序", out errMsg);
            //该列如果不存在，则添加该列
            if (!exist)
            {
                string alterSql = "alter Table dbo.工单事件流程配置表 add 显示顺序 int null;";
                int exeResult = DatabaseHelper.Instance.ExecuteNonQueryMul(alterSql, ref errMsg);
            }
            DataTable dealFlowTable = new DataTable();
            // A positive user ID limits flows to nodes the user's organisations may handle, or
            // organisation 1. It also requires the flow's 流程权限 to contain one of the user's group
            // names wrapped in commas; for example ",A,B," matches group A through '%,A,%'. This
            // branch runs on CaseInstance, while the other branches use Instance.
            if (DBTool.ToInt(userID) > 0)
            {
                dealFlowSql = string.Format(@"select distinct t5.ID,t5.显示顺序,t4.流程名称,t3.节点名称,t6.* from dbo.FLOW_ROLE_PURVIEW t1
                                          left join dbo.FLOW_USER_ROLE t2 on t1.机构ID=t2.机构ID
                                          left join dbo.FLOWNODE t3 on t3.活动ID=t1.活动ID
                                          left join dbo.FLOWCTRLTBL t4 on t3.流程ID=t4.流程ID
                                          left join (select t5.* from dbo.工单事件流程配置表 t5 join dbo.FLOW_GROUPS groups on t5.流程权限 like '%,' + groups.名称 + ',%' join [FLOW_USER_ROLE] roles on groups.机构ID=roles.机构ID where roles.用户ID={0}) t5 on t5.流程名称=t4.流程名称
                                          left join dbo.工单事件配置表 t6 on t5.事件名称 = t6.事件名称
                                          where (t2.用户ID={0} or t1.机构ID=1) and t5.事件名称='{1}' and t5.业务类型='{2}' and t3.节点类型=1", DBTool.ToInt(userID), EscapeSqlValue(item.EventName), EscapeSqlValue(item.BusinessType));
                dealFlowSql += " order by t5.显示顺序";
                dealFlowTable = DatabaseHelper.CaseInstance.ExecuteDataTable(dealFlowSql, out errMsg);
            }
            else if (DBTool.ToInt(userID) == -1)
            {
                //系统自定义的用户表示直接展示所有内容
                dealFlowSql = string.Format(@"select *, '' as 流程名称, '' as 节点名称 from 工单事件配置表 where 事件名称='{0}' and 业务类型='{1}'", EscapeSqlValue(item.EventName), EscapeSqlValue(item.BusinessType));
                dealFlowTable = DatabaseHelper.Instance.ExecuteDataTable(dealFlowSql, out errMsg);
            }
            else if (DBTool.ToInt(userID) == 0)
            {
                // User 0 gets every linked flow with no role or group filtering. Any other value
                // leaves dealFlowTable empty, and only the base item is returned.
                dealFlowSql = @"select distinct t5.ID,t5.显示顺序,t4.流程名称,t3.节点名称,t6.* from dbo.FLOW_ROLE_PURVIEW t1
                                          left join dbo.FLOW_USER_ROLE t2 on t1.机构ID=t2.机构ID
                                          left join dbo.FLOWNODE t3 on t3.活动ID=t1.活动ID
                                          left join dbo.FLOWCTRLTBL t4 on t3.流程ID=t4.流程ID
                                          left join dbo.工单事件流程配置表 t5 on t5.流程名称=t4.流程名称
                                          left join dbo.工单事件配置表 t6 on t5.事件名称 = t6.事件名称
                                          where t5.事件名称='" + EscapeSqlValue(item.EventName) + "' and t5.业务类型='" + EscapeSqlValue(item.BusinessType) + "' and t3.节点类型=1";
                dealFlowSql += " order by t5.显示顺序";
                dealFlowTable = DatabaseHelper.Instance.ExecuteDataTable(dealFlowSql, out errMsg);
            }
            foreach (DataRow row in dealFlowTable.Rows)
            {
                FlowInfoConfig c1 = new FlowInfoConfig();
                string flowName = DBTool.ToString(row["流程名称"]);
                string nodeName = DBTool.ToString(row["节点名称"]);
                // Only rows whose flow and node resolve to a configuration contribute flow configs
                // and assist modules.
                c1 = ToolMethod.GetFlowConfigByFlowNode(flowName, nodeName);
                if (c1 != null)
                {
                    dealFlowInfoItem.FlowInfoConfig.Add(c1);
                    if (dealFlowInfoItem.AssistModules == null)
                    {
                        dealFlowInfoItem.AssistModules = new List<AssistModule>();
                    }
                    List<AssistModule> amList = GetCase2EventAssistModule(item.EventName, flowName);
                    foreach (AssistModule AMItem in amList)
                    {
                        // Modules are merged by ViewLabel: the first module with a label wins and
                        // later ones with the same label are skipped.
                        int index = dealFlowInfoItem.AssistModules.FindIndex(listItem => listItem.ViewLabel == AMItem.ViewLabel);
                        if (index >= 0)
                        {
                            continue;
                        }
                        dealFlowInfoItem.AssistModules.Add(AMItem);
                    }
                }
                // Each editable row overwrites EditableFields, so the last such row in display
                // order decides. Surrounding commas are trimmed; for example ",a,b," becomes
                // "a,b".
                string isEdit = DBTool.ToString(row["是否编辑"]);
                if (isEdit == "1")
                {
                    //如果编辑的话，这里需要处理字段集
                    dealFlowInfoItem.EditableFields = DBTool.ToString(row["编辑字段集"]).Trim(new char[] { ',' });
                }
            }
            // The result always holds exactly one DealFlowInfo once validation and configuration
            // lookups pass.
            dealFlowInfo.Add(dealFlowInfoItem);

            return dealFlowInfo;
        }

        /// <summary>
        /// Collects read-only assist modules for the nodes of one flow that show feedback on the
        /// event. A null query result gives an empty list.
        /// </summary>
        private List<AssistModule> GetCase2EventAssistModule(string EventName, string flowName)
        {
            List<AssistModule> AMList = new List<AssistModule>();
            string querySql = string.Format(@"select t2.* from dbo.工单事件流程配置表 t1,dbo.工单流程节点配置表 t2
                                        where t1.事件名称 = '{0}'
                                        and t1.流程名称=t2.流程名称
                                        and t2.反馈显示到事件 = 1
                                        and t1.流程名称='{1}'", EscapeSqlValue(EventName), EscapeSqlValue(flowName));
            DataTable cursor = DatabaseHelper.Instance.ExecuteDataTable(querySql);
            if (cursor == null)
            {
                return AMList;
            }
            foreach (DataRow row in cursor.Rows)
            {
                string nodeName = DBTool.ToString(row["节点名称"]);
                List<AssistModule> amList = ToolMethod.GetAssistModule(flowName, nodeName);
                if (amList == null)
                {
                    continue;
                }
                foreach (AssistModule item in amList)
                {
                    // Deduplicates by ViewLabel across all nodes, keeping the first module found.
                    int index = AMList.FindIndex(listItem => listItem.ViewLabel == item.ViewLabel);
                    if (index >= 0)
                    {
                        continue;
                    }
                    // Replace changes every occurrence, including inside longer words, so
                    // parameters that say "edit" or "add" become "scan". The module objects
                    // returned by ToolMethod.GetAssistModule are modified in place.
                    item.MobileViewParam = item.MobileViewParam.Replace("edit", "scan");
                    item.MobileViewParam = item.MobileViewParam.Replace("add", "scan");
                    item.ViewParam = item.ViewParam.Replace("add", "scan");
                    item.ViewParam = item.ViewParam.Replace("edit", "scan");
                    AMList.Add(item);
                }
            }
            return AMList;
        }

        public List<FlowNodeMeta> GetTableMeta(string tableName, List<FlowInfoConfig> flowConfigList, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<FlowNodeMeta> flowNodeMetas = new List<FlowNodeMeta>();
            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：表名参数传入有误";
                return null;
            }

            // Loads every configured field of the table in display order, with no field-set
            // filter.
            string querySql = string.Format(@"select * from dbo.工单表字段配置表 where 表名 = '{0}' order by 显示顺序", EscapeSqlValue(tableName));

            DataTable tableCursor = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            if (tableCursor == null || tableCursor.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1002：流程信息已配置，但缺少对表字段的配置";
                return null;
            }
            List<FieldSchema> fieldSchemaList = new List<FieldSchema>();
            foreach (DataRow row in tableCursor.Rows)
            {
                FieldSchema fs = GetFieldSchemaByDataRow(row);
                fieldSchemaList.Add(fs);
            }
            // Each configuration for this table is applied in list order, and each override works
            // on the previous result. Configurations for other tables are ignored.
            foreach (FlowInfoConfig config in flowConfigList)
            {
                if (config.TableName == tableName)
                {
                    fieldSchemaList = TableSchemaOverride(config, fieldSchemaList);
                }
            }
            List<SchemaGroup> groupList = ToolMethod.GetSchemaGroupByFieldSchema(fieldSchemaList);
            FlowNodeMeta meta = new FlowNodeMeta();
            meta.Groups = groupList;
            flowNodeMetas.Add(meta);
            // Values are empty placeholders, one per field in schema order.
            List<TableValue> tableValues = new List<TableValue>();
            foreach (FieldSchema fs in fieldSchemaList)
            {
                TableValue tv = new TableValue();
                tv.FieldName = fs.FieldName;
                tv.FieldValue = "";
                tableValues.Add(tv);
            }
            meta.Values = tableValues;
            return flowNodeMetas;
        }

        public List<FlowNodeMeta> GetTableMeta(string tableName, List<FlowInfoConfig> flowConfigList,string fieldGroup, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<FlowNodeMeta> flowNodeMetas = new List<FlowNodeMeta>();
            // Unlike the other overload, this one requires at least one flow configuration,
            // because the first entry decides whether the field-set filter applies.
            if (string.IsNullOrWhiteSpace(tableName) || flowConfigList.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：表名参数传入有误";
                return null;
            }
            
            string querySql = string.Format(@"select * from dbo.工单表字段配置表 where 表名 = '{0}'", EscapeSqlValue(tableName));
            // Commas are trimmed and then added back at both ends, so the LIKE matches whole field
            // names. For ",a,b," the pattern '%,'+字段名+',%' matches field a but not a field named
            // ab.
            fieldGroup = fieldGroup.Trim(new char[] { ',' });
            // The filter applies only when the first configuration is for this table and the field
            // set is non-empty. Otherwise every field of the table is returned.
            if (flowConfigList[0].TableName == tableName && fieldGroup != "")
            {
                fieldGroup = "," + fieldGroup + ",";
                querySql += string.Format(" and '{0}' like '%,'+字段名+',%'", EscapeSqlValue(fieldGroup));
            }
            querySql += " order by 显示顺序";
            DataTable tableCursor = DatabaseHelper.Instance.ExecuteDataTable(querySql, out errMsg);
            if (tableCursor == null || tableCursor.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1002：流程信息已配置，但缺少对表字段的配置";
                // The failing SQL is logged with the message so a missing field configuration can
                // be traced to the exact query.
                CityServer.LogManager.Logger.Append("GetTableMeta", "TelnoDex", 0, "info", errMsg+"；"+ querySql, "");
                return null;
            }
            List<FieldSchema> fieldSchemaList = new List<FieldSchema>();
            foreach (DataRow row in tableCursor.Rows)
            {
                FieldSchema fs = GetFieldSchemaByDataRow(row);
                fieldSchemaList.Add(fs);
            }
            foreach (FlowInfoConfig config in flowConfigList)
            {
                if (config.TableName == tableName)
                {
                    fieldSchemaList = TableSchemaOverride(config, fieldSchemaList);
                }
            }
            List<SchemaGroup> groupList = ToolMethod.GetSchemaGroupByFieldSchema(fieldSchemaList);
            FlowNodeMeta meta = new FlowNodeMeta();
            meta.Groups = groupList;
            flowNodeMetas.Add(meta);
            List<TableValue> tableValues = new List<TableValue>();
            foreach (FieldSchema fs in fieldSchemaList)
            {
                TableValue tv = new TableValue();
                tv.FieldName = fs.FieldName;
                tv.FieldValue = "";
                tableValues.Add(tv);
            }
            meta.Values = tableValues;
            return flowNodeMetas;
        }
    }
}
