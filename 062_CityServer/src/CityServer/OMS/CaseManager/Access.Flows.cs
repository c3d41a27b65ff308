/*
 * Reads and writes the case manager's configuration in the workflow database: event types and
 * their flows, event extend pages, per-flow and per-node extension rows joined onto the workflow's
 * own flow and node tables, node extend pages, flow links and time-limit rules. Every public
 * method builds one SQL text and hands it to RunSql, InsertSql or QuerySql. Each of those opens
 * its own connection from ConnectionStringManager.WorkflowConnectionString, so no connection or
 * transaction is shared between calls. Parameters travel as a flat name, value, name, value array,
 * and the *Parameters helpers build that array once so an insert and its update bind the same
 * names. Extension rows are linked to workflow flows and nodes by name, not by ID, so a renamed
 * flow or node no longer joins to its configuration.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using CityServer.Lawer;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// The case manager's work on event types, their flows and extend pages, the workflow's flows and
    /// nodes (FLOWCTRLTBL, FLOWNODE, FLOWTEMPRLA) with their extensions, node extend pages and time
    /// rules, which the OMS service's CM_ operations call and no part holds; written beside Access's
    /// other members on the tables Initialization.SystemTables defines.
    /// </summary>
    public static partial class Access
    {
        /// <summary>Runs a statement with its parameters (name, value, name, value, ...); the rows it changed.</summary>
        private static int RunSql(string sql, params object[] parameters)
        {
            // Each call opens and disposes its own connection, so two RunSql calls in a row are
            // separate round trips with no common transaction.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    // Pairs are read two at a time: index i is the name, cast to string, and i + 1
                    // is its value. A trailing name without a value is skipped because i + 1 must
                    // stay below Length, and a non-string in a name slot throws
                    // InvalidCastException.
                    for (int i = 0; i + 1 < parameters.Length; i += 2)
                        AddSqlParameter(cmd, (string)parameters[i], parameters[i + 1]);
                    // Callers compare this affected-row count with zero to report success, so an
                    // update or delete whose ID matches no row yields false rather than an error.
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Runs an insert with its parameters; the new row's ID.</summary>
        private static int InsertSql(string sql, params object[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // SCOPE_IDENTITY is appended to the same batch on the same connection, so it
                    // returns the identity made by this insert and not one made by a trigger or
                    // another session.
                    cmd.CommandText = sql + "\nselect SCOPE_IDENTITY()";
                    for (int i = 0; i + 1 < parameters.Length; i += 2)
                        AddSqlParameter(cmd, (string)parameters[i], parameters[i + 1]);
                    // SCOPE_IDENTITY comes back as a decimal, which Convert.ToInt32 turns into the
                    // int ID callers store; for example 57M becomes 57.
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>Reads the rows of a query with its parameters.</summary>
        private static List<T> QuerySql<T>(string sql, Func<SqlDataReader, T> read, params object[] parameters)
        {
            // The list is filled while the reader is open and returned after the connection is
            // disposed, so the read delegate must copy values out of the current row and never
            // keep the reader.
            var result = new List<T>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i + 1 < parameters.Length; i += 2)
                        AddSqlParameter(cmd, (string)parameters[i], parameters[i + 1]);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                        while (reader.Read())
                            result.Add(read(reader));
                }
            }
            return result;
        }

        /// <summary>
        /// Lenient conversion for nullable or loosely typed columns and fields. Null and DBNull
        /// give empty, and so does any value whose string form int.TryParse rejects. For example 12
        /// or "12" give 12, while "abc" gives empty, and so does 3.5, because "3.5" is not an
        /// integer string.
        /// </summary>
        private static int ToInt(object value, int empty = 0)
        {
            int result;
            return value == null || value == DBNull.Value || !int.TryParse(Convert.ToString(value), out result) ? empty : result;
        }

        #region 工单事件类型

        /// <summary>
        /// 查询工单事件类型
        /// </summary>
        public static List<EventType> QueryEventTypes()
        {
            var result = new List<EventType>();
            // Only IDs are read here, and each one is then loaded through GetEventType, so every
            // event type costs one more query. IDs are bigint in the table, and Convert.ToInt32
            // throws OverflowException above int.MaxValue.
            foreach (int id in QuerySql("select ID from 工单事件配置表 order by 显示顺序, ID", reader => Convert.ToInt32(reader.GetInt64(0))))
                result.Add(GetEventType(id));
            return result;
        }

        /// <summary>
        /// 修改工单事件类型
        /// </summary>
        public static bool UpdateEventType(EventType eventType)
        {
            // Every column is overwritten from the object, so fields the caller leaves unset are
            // written with whatever value they hold. Boolean flags are stored as 1 or 0, while
            // CreateMode and IncludDoing are passed as they are. True means a row with the given
            // ID existed.
            return RunSql("update 工单事件配置表 set 事件名称 = @事件名称, 业务编码 = @业务编码, 业务类型 = @业务类型, 事件主表 = @事件主表, 字段集 = @字段集\n"
                + "  , 摘要字段 = @摘要字段, 事件权限 = @事件权限, 是否编辑 = @是否编辑, 编辑字段集 = @编辑字段集, 是否发起 = @是否发起, 是否上报 = @是否上报\n"
                + "  , 显示字段集 = @显示字段集, 转单字段集 = @转单字段集, 手持权限 = @手持权限, 前端权限 = @前端权限, 显示顺序 = @显示顺序, 置顶条件 = @置顶条件\n"
                + "  , 前端处理视图 = @前端处理视图, 关联事件 = @关联事件, 关联字段集 = @关联字段集, 事件接口配置 = @事件接口配置, 视图模块 = @视图模块\n"
                + "  , 图片表达 = @图片表达, 是否计入在办 = @是否计入在办, 列表表头 = @列表表头, 筛选条件 = @筛选条件\n"
                + "where ID = @ID",
                "@ID", eventType.ID, "@事件名称", eventType.Name, "@业务编码", eventType.Code, "@业务类型", eventType.BusinessType,
                "@事件主表", eventType.TableName, "@字段集", eventType.ReportFields, "@摘要字段", eventType.SummaryFields, "@事件权限", eventType.Roles,
                "@是否编辑", eventType.Editable ? 1 : 0, "@编辑字段集", eventType.EditableFields, "@是否发起", eventType.CreateMode,
                "@是否上报", eventType.Reportable ? 1 : 0, "@显示字段集", eventType.DisplayFields, "@转单字段集", eventType.TransitFields,
                "@手持权限", eventType.ReportFromMobile ? 1 : 0, "@前端权限", eventType.ReportFromWeb ? 1 : 0, "@显示顺序", eventType.Order,
                "@置顶条件", eventType.TopWhere, "@前端处理视图", eventType.DealPage, "@关联事件", eventType.RelatedEvents,
                "@关联字段集", eventType.RelatedEventFields, "@事件接口配置", eventType.InterfaceConfig, "@视图模块", eventType.ReportPage,
                "@图片表达", eventType.ImageExpression, "@是否计入在办", eventType.IncludDoing, "@列表表头", eventType.CustomHeader,
                "@筛选条件", eventType.CustomFileter) > 0;
        }

        /// <summary>
        /// 删除工单事件类型及其事件流程
        /// </summary>
        public static bool RemoveEventType(int eventTypeId)
        {
            // The event type is loaded first because its flows are keyed by business type and
            // event name, not by the type's ID; when no type has this ID, false is returned before
            // anything is deleted.
            EventType eventType = GetEventType(eventTypeId);
            if (eventType == null)
                return false;
            // Flows are deleted before the type, on a separate connection. Their count is not
            // checked, so a type with no flows still goes on to its own delete, and the result
            // reflects only the type row.
            RunSql("delete from 工单事件流程配置表 where 业务类型 = @业务类型 and 事件名称 = @事件名称",
                "@业务类型", eventType.BusinessType, "@事件名称", eventType.Name);
            return RunSql("delete from 工单事件配置表 where ID = @ID", "@ID", eventTypeId) > 0;
        }

        #endregion

        #region 工单事件流程

        /// <summary>
        /// 查询事件的流程(事件流程 ID 为 0 时查询事件的全部流程)
        /// </summary>
        public static List<EventFlow> QueryEventFlows(string businessType, string eventName, int eventFlowId = 0)
        {
            // The ID filter and the business type plus event name filter are alternatives. A
            // positive eventFlowId ignores the other two arguments, while 0 or less lists every
            // flow of that event.
            string sql = "select * from 工单事件流程配置表 where ";
            sql += eventFlowId > 0 ? "ID = @ID" : "业务类型 = @业务类型 and 事件名称 = @事件名称";
            // All three parameters are bound on every call, including the ones the chosen filter
            // does not reference. Convert.ToString turns a DBNull text column into an empty
            // string.
            return QuerySql(sql + "\norder by 显示顺序, ID", reader => new EventFlow
            {
                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                BusinessType = Convert.ToString(reader["业务类型"]),
                EventName = Convert.ToString(reader["事件名称"]),
                FlowName = Convert.ToString(reader["流程名称"]),
                FlowRoles = Convert.ToString(reader["流程权限"]),
                Order = ToInt(reader["显示顺序"]),
            }, "@ID", eventFlowId, "@业务类型", businessType, "@事件名称", eventName);
        }

        public static EventFlow AddEventFlow(EventFlow eventFlow)
        {
            // The new row is read back by its identity so the caller receives the stored values.
            // The null names passed to QueryEventFlows are unused once an ID is given, and null is
            // returned if the read finds nothing.
            int id = InsertSql("insert into 工单事件流程配置表 (业务类型, 事件名称, 流程名称, 流程权限, 显示顺序)\n"
                + "values (@业务类型, @事件名称, @流程名称, @流程权限, @显示顺序)",
                "@业务类型", eventFlow.BusinessType, "@事件名称", eventFlow.EventName, "@流程名称", eventFlow.FlowName,
                "@流程权限", eventFlow.FlowRoles, "@显示顺序", eventFlow.Order);
            foreach (var added in QueryEventFlows(null, null, id))
                return added;
            return null;
        }

        public static bool UpdateEventFlow(EventFlow eventFlow)
        {
            // All five columns are overwritten, so a flow can be reassigned to another event by
            // changing BusinessType or EventName here. True means a row with eventFlow.ID existed.
            return RunSql("update 工单事件流程配置表 set 业务类型 = @业务类型, 事件名称 = @事件名称, 流程名称 = @流程名称, 流程权限 = @流程权限, 显示顺序 = @显示顺序\n"
                + "where ID = @ID",
                "@ID", eventFlow.ID, "@业务类型", eventFlow.BusinessType, "@事件名称", eventFlow.EventName, "@流程名称", eventFlow.FlowName,
                "@流程权限", eventFlow.FlowRoles, "@显示顺序", eventFlow.Order) > 0;
        }

        public static bool RemoveEventFlow(int eventFlowId)
        {
            // Deletes one flow row by ID and leaves its event type in place.
            return RunSql("delete from 工单事件流程配置表 where ID = @ID", "@ID", eventFlowId) > 0;
        }

        #endregion

        #region 工单事件辅助视图

        public static EventExtendPage AddEventExtendPage(EventExtendPage eventExtendPage)
        {
            // ReportView goes through ToInt with a default of 1: null or a value that is not an
            // integer string stores 1, while "0" stores 0. The new row is then fetched through
            // GetEventExtendPage with the identity that InsertSql returned.
            int id = InsertSql("insert into 工单事件辅助视图配置表 (事件名称, 视图标签, 视图模块, 视图参数, 手持视图标签, 手持视图模块, 手持视图参数, 显示顺序, 上报视图)\n"
                + "values (@事件名称, @视图标签, @视图模块, @视图参数, @手持视图标签, @手持视图模块, @手持视图参数, @显示顺序, @上报视图)",
                "@事件名称", eventExtendPage.EventName, "@视图标签", eventExtendPage.WebLabel, "@视图模块", eventExtendPage.WebPage,
                "@视图参数", eventExtendPage.WebParam, "@手持视图标签", eventExtendPage.MobileLabel, "@手持视图模块", eventExtendPage.MobilePage,
                "@手持视图参数", eventExtendPage.MobileParam, "@显示顺序", eventExtendPage.Order, "@上报视图", ToInt(eventExtendPage.ReportView, 1));
            return GetEventExtendPage(id);
        }

        #endregion

        #region 流程

        /// <summary>
        /// 查询工作流的流程及其扩展配置(流程 ID 为 0、流程名为空时不作限制)
        /// </summary>
        public static List<Flow> QueryFlows(int flowId = 0, string flowName = null)
        {
            // FLOWCTRLTBL drives the query, so every workflow flow is returned even without a
            // case-manager extension row. Its columns are aliased because 工单流程配置表.* brings its own
            // 流程名称 and ID. The CT subquery groups extend pages by flow name only, so 辅助视图数量 counts
            // every page of the flow whatever node it belongs to. A flow with no pages gets null,
            // which ToInt reads as 0.
            string sql = "select FLOWCTRLTBL.流程ID 工作流流程ID, FLOWCTRLTBL.流程名称 工作流流程名称, FLOWCTRLTBL.流程编码 工作流流程编码\n"
                + "  , FLOWCTRLTBL.所属系统 工作流流程所属系统, FLOWCTRLTBL.编号前缀 工作流流程编号前缀, CT.辅助视图数量, 工单流程配置表.*\n"
                + "from FLOWCTRLTBL\n"
                + "  left join 工单流程配置表 on FLOWCTRLTBL.流程名称 = 工单流程配置表.流程名称\n"
                + "  left join (select 流程名称, COUNT(*) 辅助视图数量 from 工单流程辅助视图配置表 group by 流程名称) CT on FLOWCTRLTBL.流程名称 = CT.流程名称\n"
                + "where 1 = 1\n";
            // The where 1 = 1 lets each optional filter be appended with and. A flowId of 0 and a
            // null or empty name add nothing, so the defaults list every flow.
            if (flowId > 0)
                sql += "  and FLOWCTRLTBL.流程ID = @流程ID\n";
            if (!string.IsNullOrEmpty(flowName))
                sql += "  and FLOWCTRLTBL.流程名称 = @流程名称\n";
            // Both parameters are always bound, even when their filter was not appended.
            return QuerySql(sql + "order by 显示顺序, FLOWCTRLTBL.流程ID", reader =>
            {
                Flow flow = new Flow
                {
                    ID = Convert.ToInt32(reader["工作流流程ID"]),
                    Name = Convert.ToString(reader["工作流流程名称"]),
                    Code = Convert.ToString(reader["工作流流程编码"]),
                    System = Convert.ToString(reader["工作流流程所属系统"]),
                    Prefix = Convert.ToString(reader["工作流流程编号前缀"]),
                    ExtendPageCount = ToInt(reader["辅助视图数量"]),
                };
                // ID here can only come from 工单流程配置表.*, since every FLOWCTRLTBL column is aliased.
                // DBNull means the left join found no extension row, and Extend is left unset.
                if (reader["ID"] != DBNull.Value)
                {
                    flow.Extend = new FlowExtend
                    {
                        ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                        FlowName = Convert.ToString(reader["流程名称"]),
                        WebPage = Convert.ToString(reader["办理页面"]),
                        MobilePage = Convert.ToString(reader["手持办理页面"]),
                        InterfaceConfig = Convert.ToString(reader["接口配置"]),
                        UseFixedCodingRule = ToInt(reader["自定义前缀"]),
                        CustomHeader = Convert.ToString(reader["列表表头"]),
                        CustomFileter = Convert.ToString(reader["筛选条件"]),
                        Order = ToInt(reader["显示顺序"]),
                    };
                    // 关闭事件 becomes FlowEndBehavior only within 0 to 3. A null reads as 0, and a
                    // value such as 7 or -1 leaves FlowEndBehavior as the new FlowExtend set it.
                    int behavior = ToInt(reader["关闭事件"]);
                    if (behavior >= 0 && behavior <= 3)
                        flow.Extend.FlowEndBehavior = (FlowEndBehavior)behavior;
                }
                return flow;
            }, "@流程ID", flowId, "@流程名称", flowName);
        }

        /// <summary>
        /// Takes the first row of QueryFlows. Because a flowId of 0 or less adds no filter,
        /// GetFlow(0) returns the first flow in sort order rather than null.
        /// </summary>
        public static Flow GetFlow(int flowId)
        {
            foreach (Flow flow in QueryFlows(flowId))
                return flow;
            return null;
        }

        /// <summary>
        /// In the same way, a null or empty name adds no filter and yields the first flow; null is
        /// returned only when no row matches.
        /// </summary>
        public static Flow GetFlow(string flowName)
        {
            foreach (Flow flow in QueryFlows(0, flowName))
                return flow;
            return null;
        }

        public static FlowExtend AddFlowExtend(FlowExtend extend)
        {
            // The identity is written back into the passed object, which is returned as is and not
            // re-read. The @ID in the shared parameter list is bound but not used by the insert.
            extend.ID = InsertSql("insert into 工单流程配置表 (流程名称, 办理页面, 手持办理页面, 关闭事件, 列表表头, 筛选条件, 接口配置, 自定义前缀, 显示顺序)\n"
                + "values (@流程名称, @办理页面, @手持办理页面, @关闭事件, @列表表头, @筛选条件, @接口配置, @自定义前缀, @显示顺序)", FlowExtendParameters(extend));
            return extend;
        }

        public static bool UpdateFlowExtend(FlowExtend extend)
        {
            // All nine columns are rewritten from the object, including 流程名称, which is the column
            // QueryFlows joins on to attach this extension to its FLOWCTRLTBL flow.
            return RunSql("update 工单流程配置表 set 流程名称 = @流程名称, 办理页面 = @办理页面, 手持办理页面 = @手持办理页面, 关闭事件 = @关闭事件\n"
                + "  , 列表表头 = @列表表头, 筛选条件 = @筛选条件, 接口配置 = @接口配置, 自定义前缀 = @自定义前缀, 显示顺序 = @显示顺序\n"
                + "where ID = @ID", FlowExtendParameters(extend)) > 0;
        }

        private static object[] FlowExtendParameters(FlowExtend extend)
        {
            // One list serves both insert and update, so a new column needs its name here and in
            // both SQL texts. FlowEndBehavior is bound as its integer value, the same 0 to 3 that
            // QueryFlows reads back.
            return new object[] { "@ID", extend.ID, "@流程名称", extend.FlowName, "@办理页面", extend.WebPage, "@手持办理页面", extend.MobilePage,
                "@关闭事件", (int)extend.FlowEndBehavior, "@列表表头", extend.CustomHeader, "@筛选条件", extend.CustomFileter,
                "@接口配置", extend.InterfaceConfig, "@自定义前缀", extend.UseFixedCodingRule, "@显示顺序", extend.Order };
        }

        public static bool RemoveFlowExtend(int flowExtendId)
        {
            // Removes only the extension row. The FLOWCTRLTBL flow stays, and QueryFlows then
            // returns it with no Extend.
            return RunSql("delete from 工单流程配置表 where ID = @ID", "@ID", flowExtendId) > 0;
        }

        /// <summary>
        /// 查询工作流的流程连线
        /// </summary>
        public static List<CM_Flow_LinkInformation> QueryFlowLinks(int flowId)
        {
            // Returns the links of one flow in 线ID order. Integer columns go through ToInt, so a
            // null 规则ID, 分组 or 退回标记 reads as 0. The DAT blob is passed on as a Base64 string and
            // stays null when the column is null.
            return QuerySql("select * from FLOWTEMPRLA where 流程ID = @流程ID order by 线ID", reader => new CM_Flow_LinkInformation
            {
                ID = ToInt(reader["线ID"]),
                FlowID = ToInt(reader["流程ID"]),
                StartNodeID = ToInt(reader["STNOD"]),
                EndNodeID = ToInt(reader["ENDNOD"]),
                LEN = ToInt(reader["LEN"]),
                DAT = reader["DAT"] == DBNull.Value ? null : Convert.ToBase64String((byte[])reader["DAT"]),
                ruleID = ToInt(reader["规则ID"]),
                group = ToInt(reader["分组"]),
                back = ToInt(reader["退回标记"]),
                note = Convert.ToString(reader["备注"]),
            }, "@流程ID", flowId);
        }

        #endregion

        #region 流程节点

        /// <summary>
        /// 查询流程的节点(按序号)或一个节点(活动 ID 大于 0 时), 及其节点配置
        /// </summary>
        public static List<FlowNode> QueryFlowNodes(int flowId, int flowNodeId = 0)
        {
            // FLOWNODE drives the query. FLOWCTRLTBL supplies the flow name, which together with
            // the node name links each node to its 工单流程节点配置表 row and to its extend-page count.
            // Unlike QueryFlows, CT groups by flow and node name, so each node counts only its own
            // pages.
            string sql = "select FLOWCTRLTBL.流程ID 工作流流程ID, FLOWCTRLTBL.流程名称 工作流流程名称, FLOWNODE.活动ID 工作流活动ID, FLOWNODE.节点名称 工作流节点名称\n"
                + "  , FLOWNODE.节点类型 工作流节点类型, FLOWNODE.序号 工作流节点序号, FLOWNODE.节点ID 工作流节点ID\n"
                + "  , FLOWNODE.联合标志, FLOWNODE.本节点协办标志, FLOWNODE.是否检查前面在办, CT.辅助视图数量, 工单流程节点配置表.*\n"
                + "from FLOWNODE\n"
                + "  left join FLOWCTRLTBL on FLOWNODE.流程ID = FLOWCTRLTBL.流程ID\n"
                + "  left join 工单流程节点配置表 on 工单流程节点配置表.流程名称 = FLOWCTRLTBL.流程名称 and 工单流程节点配置表.节点名称 = FLOWNODE.节点名称\n"
                + "  left join (select 流程名称, 节点名称, COUNT(*) 辅助视图数量 from 工单流程辅助视图配置表 group by 流程名称, 节点名称) CT\n"
                + "    on FLOWCTRLTBL.流程名称 = CT.流程名称 and FLOWNODE.节点名称 = CT.节点名称\n";
            // A positive flowNodeId selects the single node by 活动ID and ignores flowId; otherwise
            // all nodes of flowId are listed by 序号.
            sql += flowNodeId > 0 ? "where FLOWNODE.活动ID = @活动ID\n" : "where FLOWNODE.流程ID = @流程ID\n";
            return QuerySql(sql + "order by FLOWNODE.序号", reader =>
            {
                FlowNode flowNode = new FlowNode
                {
                    ID = Convert.ToInt32(reader["工作流活动ID"]),
                    Name = Convert.ToString(reader["工作流节点名称"]),
                    FlowID = Convert.ToInt32(reader["工作流流程ID"]),
                    FlowName = Convert.ToString(reader["工作流流程名称"]),
                    Type = ToInt(reader["工作流节点类型"]),
                    Order = ToInt(reader["工作流节点序号"]),
                    NodeID = ToInt(reader["工作流节点ID"]),
                    ExtendPageCount = ToInt(reader["辅助视图数量"]),
                };
                // As in QueryFlows, ID comes only from the extension table, and DBNull leaves
                // Extend unset.
                if (reader["ID"] != DBNull.Value)
                {
                    // UnionMark, IsCheckPreviousDoing and MarkOfThisNode are taken from the
                    // FLOWNODE columns selected above, not from the extension table, yet they are
                    // carried only when an extension row exists. A null 是否检查前面在办 or 本节点协办标志 reads
                    // as 1, and a null 联合标志 as 0. Transferable and EventsInformation are kept as
                    // strings here.
                    flowNode.Extend = new FlowNodeExtend
                    {
                        ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                        FlowName = Convert.ToString(reader["流程名称"]),
                        NodeName = Convert.ToString(reader["节点名称"]),
                        NodeAliasName = Convert.ToString(reader["节点别名"]),
                        Handover = Convert.ToString(reader["移交方式"]),
                        NodeType = Convert.ToString(reader["操作类型"]),
                        TableName = Convert.ToString(reader["表名"]),
                        SeeFields = Convert.ToString(reader["查看字段集"]),
                        Fields = Convert.ToString(reader["字段集"]),
                        WebPage = Convert.ToString(reader["视图模块"]),
                        MobilePage = Convert.ToString(reader["手持视图模块"]),
                        PageParam = Convert.ToString(reader["视图参数"]),
                        EditableLater = ToInt(reader["可否补正"]) != 0,
                        Rollbackable = ToInt(reader["可否回退"]) != 0,
                        RollbackNode = Convert.ToString(reader["回退至节点"]),
                        FeedbackName = Convert.ToString(reader["反馈名称"]),
                        FeedbackToEvent = ToInt(reader["反馈显示到事件"]) != 0,
                        Transferable = Convert.ToString(reader["可否平级移交"]),
                        EventsInformation = Convert.ToString(reader["显示事件信息"]),
                        RelativeEvents = Convert.ToString(reader["关联事件"]),
                        RollbackMode = ToInt(reader["回退方式"]),
                        UnionMark = ToInt(reader["联合标志"]),
                        IsCheckPreviousDoing = ToInt(reader["是否检查前面在办"], 1),
                        MarkOfThisNode = ToInt(reader["本节点协办标志"], 1),
                    };
                }
                return flowNode;
            }, "@流程ID", flowId, "@活动ID", flowNodeId);
        }

        /// <summary>
        /// Passes flowId 0 because the 活动ID filter replaces the flow filter. A flowNodeId of 0 or
        /// less would instead filter on flow ID 0.
        /// </summary>
        public static FlowNode GetFlowNode(int flowNodeId)
        {
            foreach (FlowNode flowNode in QueryFlowNodes(0, flowNodeId))
                return flowNode;
            return null;
        }

        public static FlowNodeExtend AddFlowNodeExtend(FlowNodeExtend extend)
        {
            // The insert leaves out the three marks, which live in FLOWNODE and are written
            // through UpdateFlowNodeMarks. The identity is stored into the passed object, which is
            // returned without re-reading.
            extend.ID = InsertSql("insert into 工单流程节点配置表 (流程名称, 节点名称, 节点别名, 移交方式, 操作类型, 表名, 查看字段集, 字段集, 视图模块, 手持视图模块\n"
                + "  , 视图参数, 可否补正, 可否回退, 回退至节点, 反馈名称, 反馈显示到事件, 可否平级移交, 显示事件信息, 关联事件, 回退方式)\n"
                + "values (@流程名称, @节点名称, @节点别名, @移交方式, @操作类型, @表名, @查看字段集, @字段集, @视图模块, @手持视图模块\n"
                + "  , @视图参数, @可否补正, @可否回退, @回退至节点, @反馈名称, @反馈显示到事件, @可否平级移交, @显示事件信息, @关联事件, @回退方式)",
                FlowNodeExtendParameters(extend));
            return extend;
        }

        public static bool UpdateFlowNodeExtend(FlowNodeExtend extend)
        {
            // Rewrites every extension column for the row with extend.ID. The marks in the object
            // are not written here, for the same reason as in the insert.
            return RunSql("update 工单流程节点配置表 set 流程名称 = @流程名称, 节点名称 = @节点名称, 节点别名 = @节点别名, 移交方式 = @移交方式, 操作类型 = @操作类型\n"
                + "  , 表名 = @表名, 查看字段集 = @查看字段集, 字段集 = @字段集, 视图模块 = @视图模块, 手持视图模块 = @手持视图模块, 视图参数 = @视图参数\n"
                + "  , 可否补正 = @可否补正, 可否回退 = @可否回退, 回退至节点 = @回退至节点, 反馈名称 = @反馈名称, 反馈显示到事件 = @反馈显示到事件\n"
                + "  , 可否平级移交 = @可否平级移交, 显示事件信息 = @显示事件信息, 关联事件 = @关联事件, 回退方式 = @回退方式\n"
                + "where ID = @ID", FlowNodeExtendParameters(extend)) > 0;
        }

        private static object[] FlowNodeExtendParameters(FlowNodeExtend extend)
        {
            // Transferable and EventsInformation are strings on the object but pass through ToInt,
            // so "1" binds 1, while "", null or "yes" bind 0. Booleans bind as 1 or 0, matching
            // the != 0 tests in QueryFlowNodes.
            return new object[] { "@ID", extend.ID, "@流程名称", extend.FlowName, "@节点名称", extend.NodeName, "@节点别名", extend.NodeAliasName,
                "@移交方式", extend.Handover, "@操作类型", extend.NodeType, "@表名", extend.TableName, "@查看字段集", extend.SeeFields,
                "@字段集", extend.Fields, "@视图模块", extend.WebPage, "@手持视图模块", extend.MobilePage, "@视图参数", extend.PageParam,
                "@可否补正", extend.EditableLater ? 1 : 0, "@可否回退", extend.Rollbackable ? 1 : 0, "@回退至节点", extend.RollbackNode,
                "@反馈名称", extend.FeedbackName, "@反馈显示到事件", extend.FeedbackToEvent ? 1 : 0, "@可否平级移交", ToInt(extend.Transferable),
                "@显示事件信息", ToInt(extend.EventsInformation), "@关联事件", extend.RelativeEvents, "@回退方式", extend.RollbackMode };
        }

        /// <summary>
        /// 修改工作流节点的合并环节、校验上一环节与节点标记
        /// </summary>
        public static bool UpdateFlowNodeMarks(int flowNodeId, FlowNodeExtend extend)
        {
            // Writes the marks to FLOWNODE, keyed by the node's 活动ID, which is the row
            // QueryFlowNodes reads them from. extend.ID and the other fields of extend are not
            // used.
            return RunSql("update FLOWNODE set 联合标志 = @联合标志, 是否检查前面在办 = @是否检查前面在办, 本节点协办标志 = @本节点协办标志 where 活动ID = @活动ID",
                "@活动ID", flowNodeId, "@联合标志", extend.UnionMark, "@是否检查前面在办", extend.IsCheckPreviousDoing, "@本节点协办标志", extend.MarkOfThisNode) > 0;
        }

        public static bool RemoveFlowNodeExtend(int flowNodeExtendId)
        {
            // Deleting the extension leaves the FLOWNODE row and its marks in place.
            return RunSql("delete from 工单流程节点配置表 where ID = @ID", "@ID", flowNodeExtendId) > 0;
        }

        #endregion

        #region 流程节点辅助视图

        /// <summary>
        /// 查询节点的辅助视图(辅助视图 ID 大于 0 时查询这一个)
        /// </summary>
        public static List<FlowNodeExtendPage> QueryFlowNodeExtendPages(string flowName, string nodeName, int flowNodeExtendPageId = 0)
        {
            string sql = "select * from 工单流程辅助视图配置表 where ";
            // A positive ID selects one page and ignores the names; otherwise the pages of that
            // flow and node are listed by 显示顺序, then ID.
            sql += flowNodeExtendPageId > 0 ? "ID = @ID" : "流程名称 = @流程名称 and 节点名称 = @节点名称";
            return QuerySql(sql + "\norder by 显示顺序, ID", reader => new FlowNodeExtendPage
            {
                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                FlowName = Convert.ToString(reader["流程名称"]),
                NodeName = Convert.ToString(reader["节点名称"]),
                WebLabel = Convert.ToString(reader["视图标签"]),
                WebPage = Convert.ToString(reader["视图模块"]),
                WebParam = Convert.ToString(reader["视图参数"]),
                MobileLabel = Convert.ToString(reader["手持视图标签"]),
                MobilePage = Convert.ToString(reader["手持视图模块"]),
                MobileParam = Convert.ToString(reader["手持视图参数"]),
                Order = ToInt(reader["显示顺序"]),
            }, "@ID", flowNodeExtendPageId, "@流程名称", flowName, "@节点名称", nodeName);
        }

        public static FlowNodeExtendPage GetFlowNodeExtendPage(int flowNodeExtendPageId)
        {
            // Null names are harmless here because the ID filter is the one chosen. Null is
            // returned when no page has the ID.
            foreach (var page in QueryFlowNodeExtendPages(null, null, flowNodeExtendPageId))
                return page;
            return null;
        }

        public static FlowNodeExtendPage AddFlowNodeExtendPage(FlowNodeExtendPage page)
        {
            // Unlike the flow and node extensions, the new page is re-read by its identity, so the
            // caller gets the stored row, or null.
            int id = InsertSql("insert into 工单流程辅助视图配置表 (流程名称, 节点名称, 视图标签, 视图模块, 视图参数, 手持视图标签, 手持视图模块, 手持视图参数, 显示顺序)\n"
                + "values (@流程名称, @节点名称, @视图标签, @视图模块, @视图参数, @手持视图标签, @手持视图模块, @手持视图参数, @显示顺序)", FlowNodeExtendPageParameters(page));
            return GetFlowNodeExtendPage(id);
        }

        public static bool UpdateFlowNodeExtendPage(FlowNodeExtendPage page)
        {
            return RunSql("update 工单流程辅助视图配置表 set 流程名称 = @流程名称, 节点名称 = @节点名称, 视图标签 = @视图标签, 视图模块 = @视图模块, 视图参数 = @视图参数\n"
                + "  , 手持视图标签 = @手持视图标签, 手持视图模块 = @手持视图模块, 手持视图参数 = @手持视图参数, 显示顺序 = @显示顺序\n"
                + "where ID = @ID", FlowNodeExtendPageParameters(page)) > 0;
        }

        private static object[] FlowNodeExtendPageParameters(FlowNodeExtendPage page)
        {
            // Shared by insert and update, so a new column needs its name here and in both SQL
            // texts. The insert binds @ID without using it.
            return new object[] { "@ID", page.ID, "@流程名称", page.FlowName, "@节点名称", page.NodeName, "@视图标签", page.WebLabel,
                "@视图模块", page.WebPage, "@视图参数", page.WebParam, "@手持视图标签", page.MobileLabel, "@手持视图模块", page.MobilePage,
                "@手持视图参数", page.MobileParam, "@显示顺序", page.Order };
        }

        public static bool RemoveFlowNodeExtendPage(int flowNodeExtendPageId)
        {
            return RunSql("delete from 工单流程辅助视图配置表 where ID = @ID", "@ID", flowNodeExtendPageId) > 0;
        }

        #endregion

        #region 流程时限规则

        /// <summary>
        /// 查询流程的时限规则(规则 ID 大于 0 时查询这一条)
        /// </summary>
        public static List<FlowTimer> QueryFlowTimers(string flowName, int flowTimerId = 0)
        {
            string sql = "select * from 工单时限规则配置表 where ";
            // Uses the same choice as the other Query methods, one rule by ID or all rules of the
            // flow, and here rules are ordered by ID only.
            sql += flowTimerId > 0 ? "ID = @ID" : "流程名称 = @流程名称";
            return QuerySql(sql + "\norder by ID", reader => new FlowTimer
            {
                ID = Convert.ToInt32(reader.GetInt64(reader.GetOrdinal("ID"))),
                Name = Convert.ToString(reader["规则名称"]),
                FlowName = Convert.ToString(reader["流程名称"]),
                StartNode = Convert.ToString(reader["开始节点"]),
                EndNode = Convert.ToString(reader["结束节点"]),
                TimeLimit = reader["默认时限"] == DBNull.Value ? 0 : Convert.ToDouble(reader["默认时限"]),
                TimeUnit = Convert.ToString(reader["时限单位"]),
                TimeLimitField = Convert.ToString(reader["时限对应字段"]),
                TimeoutField = Convert.ToString(reader["超期对应字段"]),
            }, "@ID", flowTimerId, "@流程名称", flowName);
        }

        public static FlowTimer AddFlowTimer(FlowTimer timer)
        {
            int id = InsertSql("insert into 工单时限规则配置表 (流程名称, 规则名称, 开始节点, 结束节点, 默认时限, 时限单位, 时限对应字段, 超期对应字段)\n"
                + "values (@流程名称, @规则名称, @开始节点, @结束节点, @默认时限, @时限单位, @时限对应字段, @超期对应字段)", FlowTimerParameters(timer));
            // The inserted rule is read back by its identity through QueryFlowTimers, whose null
            // flow name is unused once an ID is given; null is returned if the read finds nothing.
            foreach (var added in QueryFlowTimers(null, id))
                return added;
            return null;
        }

        public static bool UpdateFlowTimer(FlowTimer timer)
        {
            // All eight columns are rewritten from the object, and TimeLimit is bound as a double.
            // True means a rule with timer.ID existed.
            return RunSql("update 工单时限规则配置表 set 流程名称 = @流程名称, 规则名称 = @规则名称, 开始节点 = @开始节点, 结束节点 = @结束节点, 默认时限 = @默认时限\n"
                + "  , 时限单位 = @时限单位, 时限对应字段 = @时限对应字段, 超期对应字段 = @超期对应字段\n"
                + "where ID = @ID", FlowTimerParameters(timer)) > 0;
        }

        private static object[] FlowTimerParameters(FlowTimer timer)
        {
            return new object[] { "@ID", timer.ID, "@流程名称", timer.FlowName, "@规则名称", timer.Name, "@开始节点", timer.StartNode,
                "@结束节点", timer.EndNode, "@默认时限", timer.TimeLimit, "@时限单位", timer.TimeUnit, "@时限对应字段", timer.TimeLimitField,
                "@超期对应字段", timer.TimeoutField };
        }

        public static bool RemoveFlowTimer(int flowTimerId)
        {
            return RunSql("delete from 工单时限规则配置表 where ID = @ID", "@ID", flowTimerId) > 0;
        }

        #endregion
    }
}
