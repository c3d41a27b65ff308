/*
 * Gathers the configuration the front end needs to handle one work-order event, reading
 * configuration tables through Robot.DatabaseHelper and passing table and field names to
 * ToolMethod helpers. GetEventMetaData runs its steps in a fixed order. It first reads the event's
 * field group and view, then checks for feedback nodes. It then loads the event's schema, values
 * and modules, and finally collects the flow nodes the user may start. Each node row it finds adds
 * its flow configuration, its assist modules from GetAssistModule and possibly its editable
 * fields. Every SQL text is built with string.Format, and string values pass through SqlText
 * first.
 */
using System.Collections.Generic;
using TelnoDex;
using System.Data;
using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_VELRONIA
{
    public class FlowConfigOper
    {
        /// <summary>
        /// 获取事件元数据信息
        /// </summary>
        /// <param name="item">事件信息</param>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public List<DealFlowInfo> GetEventMetaData(EventItem item, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string sql = "";
            List<DealFlowInfo> lstDealFlow = new List<DealFlowInfo>();
            DealFlowInfo dealInfo = new DealFlowInfo();
            FlowNodeMeta eventInfo = new FlowNodeMeta();
            // This check runs before any query, so a missing main table is reported without
            // touching the database.
            if (string.IsNullOrWhiteSpace(item.EventMainTable))
            {
                statusCode = "2001";
                errMsg = "EX2001：业务对应的事件主表需要配置";
                return null;
            }

            //获取字段集和前端处理视图
            List<FieldSchema> lstFieldSchema = new List<FieldSchema>();
            List<TableValue> lstTableValue = new List<TableValue>();
            try
            {
                // Only the first matching row is read below; any further rows with the same event
                // name are ignored.
                sql = string.Format(@"select * from 工单事件配置表 where 事件名称 = '{0}'", SqlText(item.EventName));
                DataTable gdsjpz = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                // A missing column just leaves FieldGroup or WebDealView as it was. If no row
                // matches, Rows[0] throws, and the catch below turns that into code 2001.
                if (gdsjpz.Columns.Contains("显示字段集"))
                {
                    item.FieldGroup = gdsjpz.Rows[0]["显示字段集"].ToString();
                }
                if (gdsjpz.Columns.Contains("前端处理视图"))
                {
                    dealInfo.WebDealView = gdsjpz.Rows[0]["前端处理视图"].ToString();
                }
            }
            catch (System.Exception)
            {
                statusCode = "2001";
                errMsg = "EX2001：数据库缺少显示字段集配置";
                return null;
            }
            //判断此事件是否有反馈信息
            try
            {
                sql = string.Format(@"select t2.* from dbo.工单事件流程配置表 t1,dbo.工单流程节点配置表 t2
                                        where t1.事件名称 = '{0}'
                                        and t1.流程名称=t2.流程名称
                                        and t2.反馈名称 <> ''
                                        and t2.反馈显示到事件 = 1", SqlText(item.EventName));
                // IsFeedback is set only when at least one node of a flow linked to this event has
                // a non-empty feedback name shown on the event, and the count call reported no
                // error. Otherwise IsFeedback is left unchanged.
                if (Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg) > 0 && errMsg == "")
                {
                    dealInfo.IsFeedback = 1;
                }
            }
            catch (System.Exception)
            {
                statusCode = "2001";
                errMsg = "EX2001：该事件的反馈查询配置有问题，请联系系统管理员";
                return null;
            }

            //获取事件信息
            lstFieldSchema = ToolMethod.GetFieldSchemaByTableName(item.EventMainTable, item.FieldGroup);
            eventInfo.Groups = ToolMethod.GetSchemaGroupByFieldSchema(lstFieldSchema);
            lstTableValue = ToolMethod.GetEventTableValue(item.EventMainTable, item.EventCode, item.FieldGroup);
            eventInfo.Values = lstTableValue;
            eventInfo.Modules = ToolMethod.GetEventAssistModule(item.EventName, true);

            dealInfo.EventInfo = eventInfo;

            //获取流程节点信息
            string newSQL = "";

            // The value "0" drops the user filter, so every start node of the event's flows for
            // this business type is listed.
            if (userID != "0")
            {
                int userIDValue;
                // A non-numeric userID leaves userIDValue at 0. For example, "abc" produces the
                // filter 用户ID=0. The number is placed in the SQL without quotes.
                int.TryParse(userID, out userIDValue);
                // Only nodes with 节点类型=1 are kept. Ordering by t5.ID sets the order in which
                // FlowInfoConfig and AssistModules are filled below.
                newSQL = string.Format(@"select distinct t5.ID,t4.流程名称,t3.节点名称,t6.* from dbo.FLOW_ROLE_PURVIEW t1
                                          left join dbo.FLOW_USER_ROLE t2 on t1.机构ID=t2.机构ID
                                          left join dbo.FLOWNODE t3 on t3.活动ID=t1.活动ID
                                          left join dbo.FLOWCTRLTBL t4 on t3.流程ID=t4.流程ID
                                          left join dbo.工单事件流程配置表 t5 on t5.流程名称=t4.流程名称
                                          left join dbo.工单事件配置表 t6 on t5.事件名称 = t6.事件名称
                                          where t2.用户ID={0} and t5.事件名称='{1}' and t5.业务类型='{2}' and t3.节点类型=1 order by t5.ID", userIDValue, SqlText(item.EventName), SqlText(item.BusinessType));
            }
            else
            {
                newSQL = string.Format(@"select distinct t5.ID,t4.流程名称,t3.节点名称,t6.* from dbo.FLOW_ROLE_PURVIEW t1
                                          left join dbo.FLOW_USER_ROLE t2 on t1.机构ID=t2.机构ID
                                          left join dbo.FLOWNODE t3 on t3.活动ID=t1.活动ID
                                          left join dbo.FLOWCTRLTBL t4 on t3.流程ID=t4.流程ID
                                          left join dbo.工单事件流程配置表 t5 on t5.流程名称=t4.流程名称
                                          left join dbo.工单事件配置表 t6 on t5.事件名称 = t6.事件名称
                                          where t5.事件名称='{1}' and t5.业务类型='{2}' and t3.节点类型=1 order by t5.ID", userID, SqlText(item.EventName), SqlText(item.BusinessType));
            }

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(newSQL, ref errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                FlowInfoConfig info = new FlowInfoConfig();
                string flowName = CityServer.Lawer.DBTool.ToString(dr["流程名称"]);
                string nodeName = CityServer.Lawer.DBTool.ToString(dr["节点名称"]);

                // Nodes that have no flow configuration are skipped, but their assist modules are
                // still collected.
                info = ToolMethod.GetFlowConfigByFlowNode(flowName, nodeName);
                if (info != null)
                {
                    dealInfo.FlowInfoConfig.Add(info);
                }

                List<AssistModule> modules = new List<AssistModule>();
                // Modules come back sorted by 显示顺序 for this node and are appended after those of
                // earlier nodes.
                modules = GetAssistModule(flowName, nodeName);
                foreach (AssistModule item1 in modules)
                {
                    dealInfo.AssistModules.Add(item1);
                }
                //获取编辑字段，目前编辑字段仅支持一个
                if (CityServer.Lawer.DBTool.ToString(dr["是否编辑"]) == "1")
                {
                    // Each row flagged 1 overwrites the previous value, so the last such row in
                    // t5.ID order wins. Trim removes only outer commas, so ",a," becomes "a".
                    dealInfo.EditableFields = CityServer.Lawer.DBTool.ToString(dr["编辑字段集"]).Trim(',');
                }
            }

            // On success the list always holds exactly this one DealFlowInfo.
            lstDealFlow.Add(dealInfo);

            return lstDealFlow;
        }
        #region 获取字段表记录转到FieldSchema对象方法
        /// <summary>
        /// 获取字段表记录转到FieldSchema对象
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static FieldSchema GetFieldSchemaByDataRow(DataRow dr)
        {
            // The columns read through the indexer are required, since a DataRow throws when a
            // named column is absent. Only the columns checked with Contains below are optional.
            FieldSchema emFieldSchema = new FieldSchema();
            emFieldSchema.Visible = 1;//默认字段全显示
            emFieldSchema.TableName = dr["表名"].ToString();
            emFieldSchema.FieldName = dr["字段名"].ToString();
            emFieldSchema.Alias = dr["别名"].ToString();
            emFieldSchema.UIGroup = dr["界面分组"].ToString();
            emFieldSchema.Type = dr["类型"].ToString();
            emFieldSchema.Shape = dr["形态"].ToString();
            emFieldSchema.Unit = dr["单位"].ToString();
            emFieldSchema.ConfigInfo = dr["配置信息"].ToString();
            emFieldSchema.PresetValue = dr["预设值"].ToString();
            emFieldSchema.RowSpan = CityServer.Lawer.DBTool.ToInt(dr["横跨距"]);
            emFieldSchema.ColSpan = CityServer.Lawer.DBTool.ToInt(dr["纵跨距"]);
            emFieldSchema.ReadOnly = CityServer.Lawer.DBTool.ToInt(dr["只读"]);
            emFieldSchema.ValidateRule = dr["验证规则"].ToString();
            emFieldSchema.AllowCorrect = CityServer.Lawer.DBTool.ToInt(dr["可否补正"]);

            //字段集表新增显示顺序列，为建立统一的显示模型服务
            if (dr.Table.Columns.Contains("显示顺序"))
            {
                emFieldSchema.Order = CityServer.Lawer.DBTool.ToInt(dr["显示顺序"]);
            }
            else
            {
                // Setting 0 here lets field tables without the order column still map, with every
                // field sharing the same order.
                emFieldSchema.Order = 0;
            }

            // When any of these four columns is absent, the matching property is not assigned here
            // and keeps whatever FieldSchema starts with.
            if (dr.Table.Columns.Contains("同步到事件"))
            {
                emFieldSchema.IsSync = CityServer.Lawer.DBTool.ToInt(dr["同步到事件"]);
            }
            if (dr.Table.Columns.Contains("触发异常值"))
            {
                emFieldSchema.TriggerProblemValue = CityServer.Lawer.DBTool.ToString(dr["触发异常值"]);//异常值
            }
            if (dr.Table.Columns.Contains("触发事件"))
            {
                emFieldSchema.TriggerEvent = CityServer.Lawer.DBTool.ToString(dr["触发事件"]);
            }
            if (dr.Table.Columns.Contains("触发事件字段集"))
            {
                emFieldSchema.TriggerEventFields = CityServer.Lawer.DBTool.ToString(dr["触发事件字段集"]);
            }
            return emFieldSchema;
        }
        #endregion

        /// <summary>
        /// 获取流程节点的辅助视图配置
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns></returns>
        public static List<AssistModule> GetAssistModule(string flowName, string nodeName)
        {
            string errMsg = "";
            List<AssistModule> lstModule = new List<AssistModule>();
            // The ORDER BY makes the returned list come out in display order.
            string sql = string.Format(@"select * from 工单流程辅助视图配置表
                                                        where 流程名称 = '{0}' and 节点名称 = '{1}' order by 显示顺序 asc", SqlText(flowName), SqlText(nodeName));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            // The method returns null on this failure path. When the query simply has no rows, it
            // returns an empty list instead.
            if (!string.IsNullOrWhiteSpace(errMsg) || dt == null)
            {
                return null;
            }
            // When the table has no mobile label column, each module reuses its desktop label. The
            // mobile module and parameter columns below are still read directly and must exist.
            bool hasMobileLabel = dt.Columns.Contains("手持视图标签");
            foreach (DataRow dr in dt.Rows)
            {
                AssistModule module = new AssistModule();
                module.FlowName = CityServer.Lawer.DBTool.ToString(dr["流程名称"]);
                module.NodeName = CityServer.Lawer.DBTool.ToString(dr["节点名称"]);
                module.ViewLabel = CityServer.Lawer.DBTool.ToString(dr["视图标签"]);
                module.ViewModule = CityServer.Lawer.DBTool.ToString(dr["视图模块"]);
                module.ViewParam = CityServer.Lawer.DBTool.ToString(dr["视图参数"]);
                module.MobileViewLabel = hasMobileLabel ? CityServer.Lawer.DBTool.ToString(dr["手持视图标签"]) : module.ViewLabel;
                module.MobileViewModule = CityServer.Lawer.DBTool.ToString(dr["手持视图模块"]);
                module.MobileViewParam = CityServer.Lawer.DBTool.ToString(dr["手持视图参数"]);
                module.Order = CityServer.Lawer.DBTool.ToInt(dr["显示顺序"]);
                lstModule.Add(module);
            }
            return lstModule;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal. For example,
        /// O'Neil becomes O''Neil. A null value becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
