/*
 * Builds SQL text against the workflow and work-order configuration tables and returns string
 * lists for dropdowns and lookups, and keeps a per-user cache of flow-center data stored as JSON.
 * The static constructor decides once whether caching is on. RefreshFlowCenterDataCache walks the
 * selected users, calls GetFlowCenterData for each, collects distinct business metadata from the
 * results and passes it to FlowConfigOper.RefreshBizMetaDataCache. Most query methods follow one
 * pattern: set statusCode to "0000" and errMsg to empty, build the SQL, run it through
 * DatabaseHelper.Instance.ExecuteDataTable, and on a non-empty error set "1004", prefix errMsg and
 * return null. Values placed inside quoted SQL literals pass through EscapeSqlLiteral.
 */
using RalveNia.DAL.Common_Model;
using Newtonsoft.Json;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using TelnoDex.LogMethod;
using VelmeTec;
using Peldavia_MapGISCitySvr_Notification;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.Lawer.Redis;

namespace TelnoDex
{
    public partial class EventManageOper
    {
        /// <summary>
        /// Set only in the static constructor. The Try* cache helpers and
        /// RefreshFlowCenterDataCache check it before touching Cache; the JSON and serializable
        /// helpers below do not check it themselves.
        /// </summary>
        private static readonly bool enableFlowCenterCache;

        static EventManageOper()
        {
            // Both conditions must hold: the cache must be available when the type initializes,
            // and the data dictionary value must be exactly "1". Because of short-circuiting, the
            // dictionary is not read when the cache is unavailable. The result is fixed for the
            // life of the type, so later changes to either condition have no effect.
            enableFlowCenterCache = Cache.IsCacheAvailable() && CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("EnableFlowCenterCache") == "1";
        }

        /// <summary>
        /// Returns a log of lines: a banner, then one [Success] or [Failure] line per user, then
        /// the lines from RefreshBizMetaDataCache. userIds is a comma-separated list of integers,
        /// and a blank value means every user whose 状态 is not '离职'. isAll is passed unchanged into
        /// both the cache key and GetFlowCenterData.
        /// </summary>
        public List<string> RefreshFlowCenterDataCache(string type, string systemType, string userIds, int isAll = 0)
        {
            List<string> results = new List<string>();

            results.Add("====== Begin Cache FlowCenterData ======");

            // When caching is disabled, no users are queried and only the banner and a message are
            // returned.
            if (!enableFlowCenterCache)
            {
                results.Add("FlowCenterData缓存不可用，请检查相关配置！");
                return results;
            }

            DataTable dtUsers;
            if (string.IsNullOrWhiteSpace(userIds))
            {
                dtUsers = DatabaseHelper.Instance.ExecuteDataTable("SELECT 用户ID FROM [FLOW_USERS] WHERE [状态]<>'离职' ORDER BY 用户ID");
            }
            else
            {
                // int.Parse runs outside any try block, so an entry such as the empty one in
                // "3,,7" throws FormatException to the caller. Spaces around each number, as in
                // "3, 7", are accepted by int.Parse.
                var userIdList = userIds.Trim().Split(',').Select(int.Parse).ToList();
                // The IDs are bound as parameters: ParamsInSql supplies the placeholder text for
                // the IN list and ToDbParamList supplies the matching parameters.
                var paramInClause = new DbInClauseParam<int>(userIdList);
                var sql = $"SELECT 用户ID FROM [FLOW_USERS] WHERE [状态]<>'离职' AND 用户ID IN ({paramInClause.ParamsInSql()}) ORDER BY 用户ID";

                // 列出指定用户的情况下调用 ExecuteDataTable(sql, out string errMsg, DbParam[] dbParams);
                dtUsers = DatabaseHelper.Instance.ExecuteDataTable(sql, out _, paramInClause.ToDbParamList());
            }

            // The error text of the filtered query is discarded, so a failed query and a query
            // with no matching users both produce this message.
            if (dtUsers == null || dtUsers.Rows.Count == 0)
            {
                results.Add("未查询到相关用户！");
                return results;
            }

            /// 1. 检索所有用户的工作台缓存
            /// 2. 整理所有用户工作台数据所关联的并去重的业务信息，整理至HashMap
            /// 3. 最后会将所有业务信息缓存
            var bizMetaDataDictionary = new Dictionary<string, FlowCenterData>();

            // Each user is handled on its own. A failure for one user is logged, and the loop
            // continues with the next user.
            foreach (DataRow dr in dtUsers.Rows)
            {
                var userID = DBTool.ToString(dr["用户ID"]);

                // The key is computed before the try block so that the catch block can include it
                // in the failure line.
                var cacheKey = GetFlowCenterCacheKey(userID, type, systemType, isAll);
                try
                {
                    // isRedisSuccess reports whether the cache write succeeded. The returned data
                    // is used for business metadata even when that write failed.
                    var datas = GetFlowCenterData(userID, type, systemType, isAll, true, out bool isRedisSuccess);

                    // Both a null list and an empty list count as no reporting permission. This is
                    // still logged as [Success], with a suffix added.
                    var noAuthority = datas == null || datas.Count == 0;

                    // A failed cache write is logged as [Failure] with a fixed note, even though
                    // data was returned.
                    results.Add(isRedisSuccess ? $"[Success]-{cacheKey}{(noAuthority ? " (没有事件上报权限)" : "")}" : $"[Failure]-{cacheKey} ({"查询成功但缓存失败"})");

                    if (!noAuthority)
                    {
                        foreach (var fcd in datas)
                        {
                            var bizCacheKey = FlowConfigOper.GetBizMetaDataCacheKey(fcd);
                            // The first entry seen for a key is kept. Later users that yield the
                            // same key add nothing, so each business metadata entry is refreshed
                            // only once.
                            if (!bizMetaDataDictionary.ContainsKey(bizCacheKey))
                            {
                                bizMetaDataDictionary.Add(bizCacheKey, fcd);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Metadata already gathered from earlier users stays in the dictionary and is
                    // still refreshed below.
                    results.Add($"[Failure]-{cacheKey} ({ex.Message})");
                }
            }

            // Runs once after all users, with whatever was collected, which may be an empty
            // dictionary.
            results.AddRange(FlowConfigOper.RefreshBizMetaDataCache(bizMetaDataDictionary));
            return results;
        }

        /// <summary>
        /// Returns true only when caching is enabled and the key exists. On true, datas can still
        /// be null if the stored JSON is blank. On false, datas is an empty list, never null.
        /// </summary>
        private bool TryGetFlowCenterCache(string cacheKey, out List<FlowCenterData> datas)
        {
            bool exists = enableFlowCenterCache && Cache.ContainsKey(cacheKey);
            if (exists)
            {
                datas = GetFlowCenterCacheFromJson(cacheKey);
            }
            else
            {
                datas = new List<FlowCenterData>();
            }
            return exists;
        }

        /// <summary>
        /// When caching is disabled, returns false without calling Cache. Otherwise it returns the
        /// result of the JSON insert.
        /// </summary>
        private bool TryInsertFlowCenterCache(string cacheKey, List<FlowCenterData> datas)
        {
            if (!enableFlowCenterCache)
            {
                return false;
            }

            return InsertFlowCenterCacheAsJson(cacheKey, datas);
        }

        private List<FlowCenterData> GetFlowCenterCacheFromJson(string cacheKey)
        {
            // Entries are stored as JSON strings. A missing or blank value returns null, not an
            // empty list.
            string json = Cache.GetT<string>(cacheKey);
            if(string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            // A malformed JSON value is not caught here; the deserialization exception reaches the
            // caller.
            return JsonConvert.DeserializeObject<List<FlowCenterData>>(json);
        }

        private bool InsertFlowCenterCacheAsJson(string cacheKey, List<FlowCenterData> datas)
        {
            // Null is stored as an empty list, so the cache holds "[]". That entry reads back as
            // an empty list rather than as a missing key.
            if (datas == null)
            {
                datas = new List<FlowCenterData>();
            }
            return Cache.InsertT(cacheKey, JsonConvert.SerializeObject(datas));
        }

        /// <summary>
        /// Stores the list object directly through Cache.Insert instead of as a JSON string. Null
        /// is replaced by an empty list, as in the JSON variant.
        /// </summary>
        private bool InsertFlowCenterCacheAsSerializable(string cacheKey, List<FlowCenterData> datas) {
            if (datas == null) {
                datas = new List<FlowCenterData>();
            }
            return Cache.Insert(cacheKey, datas);
        }

        /// <summary>
        /// 按用户、流转类型、系统类型生成事件中心数据缓存的KEY
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="type"></param>
        /// <param name="systemType"></param>
        /// <returns></returns>
        private string GetFlowCenterCacheKey(string userID, string type, string systemType, int isAll)
        {
            // Example: userID "12", type "a" and systemType "b" with isAll 0 give
            // "flowcenter:12:a:b". With isAll 2 they give "flowcenter:12:a:b:2". A zero isAll adds
            // no suffix.
            return $"flowcenter:{userID}:{type}:{systemType}" + (isAll == 0 ? "" : ":" + isAll);
        }

        /// <summary>
        /// 获取该用户有权限流转到的所有部门
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static List<string> FetchEventDepartList(string userID)
        {
            // Returns the distinct 上报人部门 values of events the user can see through their roles. It
            // returns null on any error and a list, possibly empty, otherwise.
            List<string> rows = new List<string>();
            try
            {
                // Lists permission rows for 节点类型 = 1 nodes of flows with 流程状态 = 1, limited to
                // events with 是否发起 = 0 and 是否上报 = 1 and to organizations the user holds a role in.
                // Each row carries the 事件主表 and 摘要字段 used below.
                string sql = $@"select distinct purview.*,flowCtrl.流程名称,t3.事件名称 
                                                from FLOWNODE flowNode 
                                                join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                                join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                                join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                                join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                                join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and t3.是否发起 = 0 and t3.是否上报 = 1 
                                                join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID='{EscapeSqlLiteral(userID)}'
                                                ";
                string errMsg = "";
                // If this returns a null table, the loop below throws. The catch block then turns
                // that into a null result.
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // Despite its name, this ends up holding the largest count of comma-separated
                // entries in any row's 摘要字段. Example: "a,b" and "c" give 2. An empty 摘要字段 still
                // counts as 1, because splitting "" yields one element.
                int minLength = 0;
                foreach (DataRow row in table.Rows)
                {
                    int length = row["摘要字段"].ToString().Split(',').Length;
                    minLength = Math.Max(length, minLength);
                }
                // Builds a UNION ALL with one SELECT per permission row. Every branch starts with
                // the same eight fixed columns so the branches line up.
                sql = $"select ID,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点";
                // 拼出sql
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    DataRow row = table.Rows[i];
                    // Each branch adds 业务类型 through a scalar subquery keyed by that row's master
                    // table.
                    sql += $",(select 业务类型 from 工单业务事件配置表 where 事件主表 = '{row["事件主表"].ToString()}') as 业务类型";
                    var valueFields = row["摘要字段"].ToString().Split(',');
                    for (int j = 0; j < minLength; j++)
                    {
                        // Positions that are missing or empty are filled with '' so every branch
                        // has the same 摘要0…摘要N columns. Continuing the example, the "c" row gets
                        // cast(c) as 摘要0 and '' as 摘要1.
                        if (valueFields.Length <= j || valueFields[j] == "")
                        {
                            sql += ",'' as 摘要" + j;
                        }
                        else
                        {
                            // Each summary field is cast to varchar(500) so column types agree
                            // across the UNION ALL branches.
                            sql += ", cast(" + valueFields[j] + " as varchar(500)) as 摘要" + j;
                        }
                    }
                    sql += " from " + row["事件主表"].ToString();
                    // When EventMethod.IsMultEventCommonTable() is true, the branch is filtered by
                    // the row's 事件名称.
                    if (EventMethod.IsMultEventCommonTable())
                    {
                        sql += " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                    }
                    // On the last row, the loop stops before appending another "union all", so the
                    // text does not end with a dangling keyword. With no permission rows, the loop
                    // adds nothing and the inner select has no FROM clause.
                    if (i + 1 >= table.Rows.Count)
                    {
                        break;
                    }
                    sql += " union all select ID,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点";
                }
                // Keeps departments of events whose 上报站点 matches the name of a 类型=2 group in an
                // organization where the user holds a role.
                sql = $@"select distinct 上报人部门 from ({sql}) T 
                join FLOW_GROUPS groups on T.上报站点 = groups.名称 and groups.类型=2 
                join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID and roles.用户ID = '{EscapeSqlLiteral(userID)}' where 1=1";
                table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // A null table or any error text is turned into an exception, which the catch
                // block converts to a null return.
                if (table == null || errMsg != "") throw new System.Exception("查询失败");
                List<string> result = new List<string>();
                foreach (DataRow row in table.Rows)
                {
                    result.Add(row["上报人部门"].ToString());
                }
                rows = result;
            }
            catch (System.Exception)
            {
                return null;
            }
            return rows;
        }

        /// <summary>
        /// 获取该用户有权限的事件人员
        /// </summary>
        /// <returns></returns>
        public static List<string> FetchEventDepartMenList(string station, string userID)
        {
            List<string> rows = new List<string>();
            try
            {
                // Uses the same permission query and UNION ALL construction as
                // FetchEventDepartList; only the outer select differs. Returns null on any error.
                string sql = $@"select distinct purview.*,flowCtrl.流程名称,t3.事件名称 
                                                from FLOWNODE flowNode 
                                                join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                                join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                                join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                                join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                                join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and t3.是否发起 = 0 and t3.是否上报 = 1 
                                                join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID='{EscapeSqlLiteral(userID)}'
                                                ";
                string errMsg = "";
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                int minLength = 0;
                foreach (DataRow row in table.Rows)
                {
                    int length = row["摘要字段"].ToString().Split(',').Length;
                    minLength = Math.Max(length, minLength);
                }
                sql = $"select ID,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点";
                // 拼出sql
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    DataRow row = table.Rows[i];
                    sql += $",(select 业务类型 from 工单业务事件配置表 where 事件主表 = '{row["事件主表"].ToString()}') as 业务类型";
                    var valueFields = row["摘要字段"].ToString().Split(',');
                    for (int j = 0; j < minLength; j++)
                    {
                        if (valueFields.Length <= j || valueFields[j] == "")
                        {
                            sql += ",'' as 摘要" + j;
                        }
                        else
                        {
                            sql += ", cast(" + valueFields[j] + " as varchar(500)) as 摘要" + j;
                        }
                    }
                    sql += " from " + row["事件主表"].ToString();
                    if (EventMethod.IsMultEventCommonTable())
                    {
                        sql += " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                    }
                    if (i + 1 >= table.Rows.Count)
                    {
                        break;
                    }
                    sql += " union all select ID,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点";
                }
                // Returns distinct 上报人名称 values and also requires 上报人部门 to equal the station
                // argument, escaped as a literal.
                sql = $@"select distinct 上报人名称 from ({sql}) T 
                join FLOW_GROUPS groups on T.上报站点 = groups.名称 and groups.类型=2 
                join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID and roles.用户ID = '{EscapeSqlLiteral(userID)}' where 1=1 and 上报人部门='{EscapeSqlLiteral(station)}' ";
                table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (table == null || errMsg != "") throw new System.Exception("查询失败");
                List<string> result = new List<string>();
                foreach (DataRow row in table.Rows)
                {
                    result.Add(row["上报人名称"].ToString());
                }
                rows = result;
            }
            catch (System.Exception)
            {
                return null;
            }
            return rows;
        }

        /// <summary>
        /// 获取表中字段列表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
        public List<string> GetFieldValueFromTable(string tableName, string fieldValue, string filter, out string statusCode, out string errMsg, string encryption = "")
        {
            statusCode = "0000";
            errMsg = "";
            // tableName and fieldValue are placed into the SQL as identifiers, so both must pass
            // CaseManageREST.IsSafeTableName. If either fails, the method returns 1004 and null
            // without querying.
            if (!CaseManageREST.IsSafeTableName(tableName) || !CaseManageREST.IsSafeTableName(fieldValue))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：表名或字段名无效";
                return null;
            }
            string sql = $"select distinct {fieldValue} from {tableName} where 1=1 ";
            if (!string.IsNullOrWhiteSpace(filter))
            {
                string initFilter = filter;
                // Only the value "1" triggers decoding: Base64 bytes are read with
                // Encoding.Default, then URL-decoded. Any other value leaves filter as raw text.
                // Invalid Base64 throws FormatException to the caller.
                if (!string.IsNullOrWhiteSpace(encryption) && encryption == "1")
                {
                    byte[] base64ToString = Convert.FromBase64String(initFilter);

                    //byte 转换成字符串
                    initFilter = Encoding.Default.GetString(base64ToString);
                    initFilter = HttpUtility.UrlDecode(initFilter);
                    // The character produced by decoding these two bytes as UTF-8 is replaced with
                    // an ordinary space after URL decoding.
                    byte[] byte_2 = new byte[2] { 194, 160 };
                    string para = Encoding.GetEncoding("UTF-8").GetString(byte_2);
                    initFilter = initFilter.Replace(para, " ");
                }
                // The filter, decoded or not, is appended unchanged as a SQL condition after
                // "and".
                sql += " and " + initFilter;

            }
            // When the table has a 是否删除 column, rows with '1' are excluded and NULL rows are kept.
            // ExistColumn also writes errMsg, which the main query then overwrites.
            if (DatabaseHelper.Instance.ExistColumn(tableName, "是否删除", out errMsg))
            {
                sql += " and (是否删除 is NULL or 是否删除 <> '1')";
            }
            // Blank values that pass this condition are dropped again by the IsNullOrWhiteSpace
            // check in the loop below.
            sql += $" and ({fieldValue} is not null or {fieldValue} != '')";
            // Together with distinct, the group by returns one row per value.
            sql += $" group by {fieldValue}";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> result = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                // The column is read back by the same fieldValue text used in the select list.
                string dataValue = row[fieldValue].ToString();
                if (!string.IsNullOrWhiteSpace(dataValue)) result.Add(dataValue);
            }
            return result;
        }

        /// <summary>
        /// 获取多个表中字段列表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fieldValue"></param>
        /// <param name="filter"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetFieldValueFromTables(string tableName, string fieldValue, string filter, out string statusCode, out string errMsg)
        {
            // tableName is a comma-separated list. Each table that has the fieldValue column
            // contributes one select branch, and the branches are combined with union, which
            // removes duplicates.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            string[] tableNames = tableName.Split(',');
            for (int i = 0; i < tableNames.Length; i++)
            {
                // Tables without the column are skipped entirely, and their filter is not applied.
                if (DatabaseHelper.Instance.ExistColumn(tableNames[i], fieldValue, out errMsg))
                {
                    sql += $"select distinct {fieldValue} from {tableNames[i]} where 1=1 ";
                    if (!string.IsNullOrWhiteSpace(filter))
                    {

                        sql += " and " + filter;
                    }
                    sql += $" and ({fieldValue} is not null or {fieldValue} != '')";
                    // The separator depends only on the position in the name list, not on whether
                    // a later table contributes a branch.
                    if (i + 1 < tableNames.Length)
                    {
                        sql += " union ";
                    }
                }
            }
            // An empty SQL text means no listed table has the column, so the method returns 1004
            // with a message and no query is run.
            if (string.IsNullOrEmpty(sql))
            {
                statusCode = "1004";
                errMsg = "请检查传入的表名是否包含所查询字段！";
                return null;
            }
            // Wraps the union in derived table t and groups by the field, giving one row per
            // value.
            sql = $"select {fieldValue} from ({sql})t group by {fieldValue}";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> result = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                string dataValue = row[fieldValue].ToString();
                if (!string.IsNullOrWhiteSpace(dataValue)) result.Add(dataValue);
            }
            return result;
        }


        /// <summary>
        /// 获取表中字段 （合并字段值）
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fieldsValue"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public List<string> GetFieldsValueFromTable(string tableName, string fieldsValue, string filter, out string statusCode, out string errMsg)
        {
            // Returns one string per requested field, each holding that field's values from all
            // rows joined by commas in row order. Example: fieldsValue "a,b" with rows (1,x) and
            // (2,y) gives ["1,2","x,y"].
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            // A single table gets "where 1=1". Several tables are combined with union over the
            // same field list, which removes duplicate rows.
            if (!tableName.Contains(','))
            {
                sql = $"select  {fieldsValue} from {tableName} where 1=1 ";
            }
            else
            {
                string[] sysTableNames = tableName.Split(',');
                sql = $"select  {fieldsValue} from {sysTableNames[0]}";
                for (int j = 1; j < sysTableNames.Length; j++)
                {
                    sql += $" union select {fieldsValue} from {sysTableNames[j]}";
                }
            }

            if (!string.IsNullOrWhiteSpace(filter))
            {
                // Here filter is a column name, not a condition: only rows where t.<filter> is
                // neither NULL nor '' are kept.
                sql = " select * from ( " + sql + " ) t where " + " t." + filter + " is not null and t." + filter + " != ''";
            }

            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> result = new List<string>();

            // Each name is used as a column index, so it must match a result column exactly.
            string[] fieldsValueArray = fieldsValue.Split(',');
            for (int j = 0; j < fieldsValueArray.Length; j++)
            {
                string tempValue = "";
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // DBNull converts to "", so a NULL value leaves an empty slot, for example
                    // "1,,3".
                    string dataValue = table.Rows[i][fieldsValueArray[j]].ToString();
                    tempValue += dataValue + ",";
                }
                // Drops the trailing comma. With no rows, "" is added, so the list always has one
                // entry per requested field.
                result.Add(tempValue.Length > 0 ? tempValue.Substring(0, tempValue.Length - 1) : tempValue);
            }
            return result;
        }


        /// <summary>
        /// 获取用户可见的流程名称,只有上报的事件名称
        /// </summary>
        /// <param name="systemType"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public List<string> GetSysFlowNameList(string systemType, string eventName, out string statusCode, out string errMsg)
        {
            // Returns 流程名称 values of active flows, optionally narrowed by system type and event
            // names. Names with a 显示顺序 come first in that order, and names without one are
            // appended at the end.
            statusCode = "0000";
            errMsg = "";
            string sql = $@"select t1.* from dbo.工单流程配置表 t1
                left join 工单事件流程配置表 t3 on t3.流程名称=t1.流程名称
                join dbo.FLOWCTRLTBL t2 on t1.流程名称=t2.流程名称 and t2.流程状态=1 ";
            // With a systemType, the query inner-joins the event config. "业务系统" excludes rows
            // whose 事件权限 contains ",工程管理". Any other value requires ",<systemType>". The leading
            // comma means only entries that follow a comma in the list match.
            if (!string.IsNullOrWhiteSpace(systemType))
            {
                sql += " join 工单事件配置表 t4 on t3.事件名称 =  t4.事件名称";
                if (systemType == "业务系统")
                {
                    sql += " and t4.事件权限 not like '%,工程管理%'";
                }
                else
                {
                    sql += $" and t4.事件权限 like '%,{EscapeSqlLiteral(systemType)}%'";
                }
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                // Example: eventName "A,B" becomes in ('A','B'), with each name escaped. Filtering
                // on t3 drops flows that have no event row from the left join.
                sql += $" and t3.事件名称 in ({string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a))))}) ";
            }
            // distinct removes repeats caused by the event joins, and the result is ordered by
            // 显示顺序.
            sql = $"select distinct * from ({sql}) T order by 显示顺序";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            List<string> results = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                var name = row["流程名称"].ToString();
                // First pass: rows whose 显示顺序 is not blank, in query order. A NULL order reads as
                // "" through ToString.
                if (!string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(row["显示顺序"].ToString())) results.Add(name);
            }
            // Second pass: rows with a blank 显示顺序 are appended after all ordered names.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                var name = row["流程名称"].ToString();
                if (string.IsNullOrWhiteSpace(row["显示顺序"].ToString())) results.Add(name);
            }

            return results;
        }

        /// <summary>
        /// 获取事件分类下拉框类型
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetEventBoxType(string userID, string sysType, out string statusCode, out string errMsg)
        {
            // A userID of "0" skips the permission joins and lists every reportable event from the
            // config table. Any other value goes through the flow, purview and role joins for that
            // user.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            if (userID != "0")
            {
                sql = $@"select distinct t3.事件名称,t3.显示顺序
                                        from FLOWNODE flowNode 
                                        join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                        join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                        join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                        join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                        join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and  t3.是否上报 = 1 
                                        join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID='{EscapeSqlLiteral(userID)}'
                                        where 1=1 ";
                // "工程管理" keeps events whose 事件权限 contains that text. "业务系统" and "巡检系统" both
                // exclude it. Any other value must appear in 事件权限. Unlike GetAllEventBoxType,
                // these patterns have no leading comma.
                if (!string.IsNullOrWhiteSpace(sysType))
                {
                    if (sysType == "工程管理")
                    {
                        sql += " and t3.事件权限 like '%工程管理%' ";
                    }
                    else if (sysType == "业务系统")
                    {
                        sql += " and t3.事件权限 not like '%工程管理%' ";
                    }
                    else if (sysType == "巡检系统")
                    {
                        sql += " and t3.事件权限 not like '%工程管理%'";
                    }
                    else
                    {
                        sql += $" and t3.事件权限 like '%{EscapeSqlLiteral(sysType)}%' ";
                    }
                }
                sql += " order by t3.显示顺序";
            }
            else
            {
                sql = @"select distinct 事件名称,显示顺序 
                            from 工单事件配置表 where  是否上报 = 1 ";
                if (!string.IsNullOrWhiteSpace(sysType))
                {
                    if (sysType == "工程管理")

                    {
                        sql += " and 事件权限 like '%工程管理%' ";
                    }
                    else if (sysType == "业务系统")
                    {
                        sql += " and 事件权限 not like '%工程管理%' ";
                    }

                    else if (sysType == "巡检系统")
                    {
                        sql += " and 事件权限 not like '%工程管理%' ";
                    }
                    else
                    {
                        sql += $" and 事件权限 like '%{EscapeSqlLiteral(sysType)}%' ";
                    }
                }
                sql += " order by 显示顺序 asc";
            }
            // Blank event names are skipped when the result list is built.
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> result = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                string names = row["事件名称"].ToString();
                if (!string.IsNullOrWhiteSpace(names)) result.Add(names);
            }
            return result;
        }

        /// <summary>
        /// 获取事件分类下拉框
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetEventBoxTypeNoFlow(string userID, string sysType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            // For a userID other than "0", the result is the events that have no row in 工单事件流程配置表.
            // The userID value itself is not used in that query, and 是否上报 is not filtered there.
            if (userID != "0")
            {
                sql = @"select distinct t3.事件名称,t3.显示顺序 from 工单事件配置表 t3  where  事件名称 not in
                            (select 事件名称 from 工单事件流程配置表)";
                if (!string.IsNullOrWhiteSpace(sysType))
                {
                    if (sysType == "工程管理")
                    {
                        sql += " and t3.事件权限 like '%工程管理%' ";
                    }
                    else if (sysType == "业务系统")
                    {
                        sql += " and t3.事件权限 not like '%工程管理%' ";
                    }
                    else if (sysType == "巡检系统")
                    {
                        sql += " and t3.事件权限 not like '%工程管理%'";
                    }
                    else
                    {
                        sql += $" and t3.事件权限 like '%{EscapeSqlLiteral(sysType)}%' ";
                    }
                }
                sql += " order by t3.显示顺序";
            }
            else
            {
                // The "0" branch is the same query as the "0" branch of GetEventBoxType.
                sql = @"select distinct 事件名称,显示顺序 
                            from 工单事件配置表 where  是否上报 = 1 ";
                if (!string.IsNullOrWhiteSpace(sysType))
                {
                    if (sysType == "工程管理")
                    {
                        sql += " and 事件权限 like '%工程管理%' ";
                    }
                    else if (sysType == "业务系统")
                    {
                        sql += " and 事件权限 not like '%工程管理%' ";
                    }
                    else if (sysType == "巡检系统")
                    {
                        sql += " and 事件权限 not like '%工程管理%' ";
                    }
                    else
                    {
                        sql += $" and 事件权限 like '%{EscapeSqlLiteral(sysType)}%' ";
                    }
                }
                sql += " order by 显示顺序 asc";
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> result = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                string names = row["事件名称"].ToString();
                if (!string.IsNullOrWhiteSpace(names)) result.Add(names);
            }
            return result;
        }

        /// <summary>
        /// 获取系统所有的事件分类，如 工程管理，管线上报
        /// </summary>
        /// <param name="sysType">业务系统或者工程管理，通过此参数筛选业务系统的事件分类</param>
        /// <returns></returns>
        public List<string> GetAllEventBoxType(string sysType, out string statusCode, out string errMsg)
        {
            // Delegates with an empty isSelfStation and userID, so no station filter is applied.
            statusCode = "0000";
            errMsg = "";
            return GetAllEventBoxType(sysType, "", "", out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取工作台的事件分类下拉框
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="isSelfStation"></param>
        /// <param name="userID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetAllEventBoxType(string sysType, string isSelfStation, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = @"select distinct 事件名称,显示顺序 from 工单事件配置表 where 是否上报 = 1 ";
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                if (sysType == "业务系统")
                {
                    sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                }
                else
                {
                    sql += $" and 工单事件配置表.事件权限 like '%,{EscapeSqlLiteral(sysType)}%'";
                }
            }
            // 工作台隔离 当前站点的接件人可以发起的事件 
            if (!string.IsNullOrWhiteSpace(isSelfStation) && isSelfStation == "1" && !string.IsNullOrEmpty(userID))
            {
                // Each station from getMe becomes one LIKE test, and the tests are joined with OR.
                // Example: stations S1 and S2 give AND (… LIKE '%,S1,%' OR … LIKE '%,S2,%'), so a
                // match needs commas on both sides. With no stations, no filter is added.
                var stationRes = WorkFlowManageOper.GetStation(userID, "", "");
                if (stationRes.getMe.Count > 0)
                {
                    List<string> stations = new List<string>();
                    stationRes.getMe.ForEach(s =>
                    {
                        stations.Add("工单事件配置表.事件权限 LIKE '%," + EscapeSqlLiteral(s) + ",%'");
                    });
                    sql = sql + " AND (" + String.Join(" OR ", stations) + ")";
                }
            }
            sql += " order by 显示顺序 asc";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> result = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                string names = row["事件名称"].ToString();
                if (!string.IsNullOrWhiteSpace(names)) result.Add(names);
            }
            return result;
        }

        /// <summary>
        /// 获取站点名称
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetStationName(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Uses the overview SQL for "业务系统", with every other argument empty, as a subquery and
            // groups it by 处理站点 to get one row per station.
            string filter = EventMethod.GetEventOverviewSqlMain("", "业务系统", "", "", "", "", "", "", "", "", "", "");
            filter = $"select st.处理站点 from ({filter}) st where 1=1";
            filter += @" group by st.处理站点";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(filter, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> result = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                // DBTool.ToString is used for the value, and empty stations are left out.
                string station = DBTool.ToString(row["处理站点"]);
                if (station != "")
                {
                    result.Add(station);
                }
            }
            return result;
        }

        /// <summary>
        /// 根据ID获取事件编号
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventId"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string GetEventCodeByID(string eventName, int eventId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A blank name or a non-positive ID returns 4001 before any query is run.
            if (string.IsNullOrWhiteSpace(eventName) || eventId <= 0)
            {
                statusCode = "4001";
                errMsg = "EX4001：事件名称或事件ID有误，请检查参数";
                return string.Empty;
            }
            // First looks up the event's master table by name. If this query fails, masterTable is
            // blank and errMsg is replaced with the 3001 message.
            string sql = $"select 事件主表 from 工单事件配置表 where 事件名称 = '{EscapeSqlLiteral(eventName)}'";
            string masterTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
            if (string.IsNullOrWhiteSpace(masterTable))
            {
                statusCode = "3001";
                errMsg = "EX3001：无法查询到该事件的配置信息";
                return string.Empty;
            }
            // The table name from the configuration is used as an identifier. eventId is an int,
            // so it is interpolated as a number.
            sql = $"select 事件编号 from {masterTable} where ID = {eventId}";
            string eventCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
            // No matching row or a blank 事件编号 gives 3001 and an empty string.
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "3001";
                errMsg = "EX3001：无法查询到该事件的事件信息";
                return string.Empty;
            }
            return eventCode;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Null becomes "", and each single quote is doubled. Example: a'b becomes a''b.
            // Callers place the result inside quoted SQL literals.
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
