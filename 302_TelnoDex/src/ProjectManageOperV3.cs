/*
 * Reads work-order data for inspection cases and returns it in shapes for display. These are the
 * latest scene report as JSON, suspension (deposit) history, cancellation history, and per-node
 * flow data. GetProjectFlowData drives the rest. It lists the flow's nodes in order and uses
 * GetStnod and GetNodeName to merge nodes that share a start node into comma-enclosed groups. For
 * each group it reads the configured fields, fetches this case's value for each field, sorts them
 * into file fields and plain fields, and asks GetFinish whether the group is done. Every text
 * value placed inside quoted SQL literals goes through EscapeSqlText. Failures are reported
 * through statusCode and errMsg out parameters rather than exceptions.
 */
namespace TelnoDex
{
    using global::TelnoDex.Model;
    using global::TelnoDex.Model.CaseDepositModal;
    using global::TelnoDex.Model.ProjectManage;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
    /// 巡查案件处理
    /// </summary>
    public class ProjectManageOperV3
    {
        /// <summary>
        /// 获取工程现场上报表
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetProjectSceneInfo(string caseNo, out string statusCode, out string errMsg)
        {
            // "0000" marks success; failure paths below overwrite it with codes such as "3001" or
            // "1004".
            statusCode = "0000";
            errMsg = "";
            string sql = $"select top 1 * from 工程现场上报表 where 工单编号 = '{EscapeSqlText(caseNo)}' order by ID desc";
            DataTable dt = new DataTable();
            dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A query failure shows up as a null table or a non-empty errMsg. The helper's message
            // is then replaced by a fixed one, and this method returns null while the other list
            // methods return an empty list.
            if (dt == null || errMsg != "")
            {
                statusCode = "3001";
                errMsg = "EX3001：无法查询到工程现场情况，请配置工程现场上报表";
                return null;
            }
            // Json.NET writes a DataTable as an array of row objects, so the single list element
            // is "[]" when no report exists, or an array holding one object for the latest report
            // by ID.
            string json = JsonConvert.SerializeObject(dt);
            List<string> list = new List<string>();
            list.Add(json);
            return list;
        }

        /// <summary>
        /// 获取沉淀记录表数据
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HistoryProcedureModel> GetDepositTableData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HistoryProcedureModel> list = new List<HistoryProcedureModel>();

            // Deposit rows are tied to case records through 案件记录 = ID0. The left joins add the
            // depositor name, node name and organisation. Because the where clause requires
            // groups.类型=1, rows whose depositor has no type-1 group are dropped. A depositor in
            // several type-1 groups yields one row per group.
            string sql = $@"select t1.*,users.名称,node.节点名称,t2.承办时间,groups.名称 as 单位名称 from dbo.FLOW_DEPOIST t1
                                            join dbo.LANDFLOWGLOB t2 on t1.案件记录 = t2.ID0
                                            left join dbo.FLOW_USERS users on t1.沉淀人 = users.用户ID
                                            left join dbo.FLOWNODE node on node.活动ID = t2.活动ID
                                            left join dbo.FLOW_USER_ROLE role on role.用户ID=users.用户ID
                                            left join dbo.FLOW_GROUPS groups on groups.机构ID=role.机构ID
                                            where t2.案件编号 = '{EscapeSqlText(caseNo)}' and groups.类型=1 ";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "获取挂起信息失败";
                return list;
            }
            foreach (DataRow row in dt.Rows)
            {
                HistoryProcedureModel data = new HistoryProcedureModel();
                // CaseNo is filled from 案件记录, the linked case record id, not from 案件编号.
                data.CaseNo = CityServer.Lawer.DBTool.ToString(row["案件记录"]);
                data.OperTime = CityServer.Lawer.DBTool.ToDateString(row["沉淀时间"]);
                data.OperOpinion = CityServer.Lawer.DBTool.ToString(row["沉淀意见"]);
                // The bare 名称 column is the user name, because the group name is aliased to 单位名称.
                data.OperMan = CityServer.Lawer.DBTool.ToString(row["名称"]);//沉淀人
                data.NodeName = CityServer.Lawer.DBTool.ToString(row["节点名称"]);
                data.DealTime = CityServer.Lawer.DBTool.ToDateString(row["承办时间"]);
                data.Depart = CityServer.Lawer.DBTool.ToString(row["单位名称"]);//单位名称
                list.Add(data);
            }

            return list;
        }

        /// <summary>
        /// 获取注销记录表数据
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HistoryProcedureModel> GetCancelTableData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HistoryProcedureModel> list = new List<HistoryProcedureModel>();

            // Only history rows with 移交方向 = -3 are read as cancellation records.
            string sql = $@"SELECT * FROM [dbo].[工单历史操作记录表] 
                                    where 工单编号 = '{EscapeSqlText(caseNo)}' and 移交方向 = -3 ";

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "获取注销信息失败";
                return list;
            }
            foreach (DataRow row in dt.Rows)
            {
                HistoryProcedureModel data = new HistoryProcedureModel();
                data.CaseNo = CityServer.Lawer.DBTool.ToString(row["工单编号"]);
                data.OperTime = CityServer.Lawer.DBTool.ToDateString(row["操作时间"]);
                data.OperOpinion = CityServer.Lawer.DBTool.ToString(row["描述"]);
                data.OperMan = CityServer.Lawer.DBTool.ToString(row["操作人名称"]);
                data.NodeName = CityServer.Lawer.DBTool.ToString(row["节点名称"]);
                // Unlike the deposit records, DealTime is left unset here.
                data.Depart = CityServer.Lawer.DBTool.ToString(row["操作人部门"]);//单位名称
                list.Add(data);
            }

            return list;
        }

        /// <summary>
        /// 获取流程节点数据
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectFlowDataModal> GetProjectFlowData(string flowName, string caseNo, out string statusCode, out string errMsg, out int count)
        {
            statusCode = "0000";
            errMsg = "";
            count = 0;
            List<ProjectFlowDataModal> list = new List<ProjectFlowDataModal>();

            // Ordering by 序号 keeps nameList, and so the returned list, in flow order.
            string sql = @"select B.* from FLOWCTRLTBL A join FLOWNODE B on A.流程ID = B.流程ID
                                where A.流程名称 = '" + EscapeSqlText(flowName) + "' order by B.序号";
            DataTable dtNode = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On this path statusCode stays "0000"; the caller sees the problem only through
            // errMsg and an empty list.
            if (dtNode == null || dtNode.Rows.Count < 1 || errMsg != "")
            {
                errMsg += "获取节点信息失败！";
                return list;
            }

            // The flow name selects a single flow, so the 流程ID from the first node row is used for
            // all relation lookups.
            string flowId = CityServer.Lawer.DBTool.ToString(dtNode.Rows[0]["流程ID"]);
            List<string> nameList = new List<string>();//分组后完整的节点名称

            foreach (DataRow row in dtNode.Rows)
            {
                string stnid = CityServer.Lawer.DBTool.ToString(row["节点ID"]);
                string name = CityServer.Lawer.DBTool.ToString(row["节点名称"]);
                // Skips a node already added on its own or already contained in a group string.
                // For example, once ",审核,复核," is added while handling 审核, the later 复核 row matches
                // ",复核," and is skipped.
                if (nameList.Find(item => item == name) != null || nameList.Find(item => item.Contains("," + name + ",")) != null)
                {
                    continue;//重复的不查
                }
                //判断同一状态节点
                string endId = GetStnod(flowId, stnid);
                if (string.IsNullOrWhiteSpace(endId))
                {
                    nameList.Add(name);
                    continue;
                }
                // Collects every end node of that start node, so this node and its siblings form
                // one group such as ",审核,复核,".
                string endName = GetNodeName(flowId, endId);

                nameList.Add(endName);
            }

            // Fields whose 形态 is in this list are returned as file entries instead of values and
            // are not counted in indexVal.
            string[] filterType = new string[] { "可预览图片", "图片", "附件", "可预览附件", "录音", "视频" };
            for (int i = 0; i < nameList.Count; i++)
            {
                ProjectFlowDataModal data = new ProjectFlowDataModal();
                List<FileDataModal> fileList = new List<FileDataModal>();
                OtherModal otherData = new OtherModal();
                FlowNodeMeta flowNodeMeta = new FlowNodeMeta();
                List<SchemaGroup> groupsList = new List<SchemaGroup>();
                SchemaGroup group = new SchemaGroup();
                group.GroupName = "其他";
                group.Visible = 1;
                group.Schema = new List<FieldSchema>();
                List<TableValue> valueList = new List<TableValue>();
                flowNodeMeta.Modules = new List<AssistModule>();
                int allField = 0;
                int finishField = 0;

                // Trimming turns ",审核,复核," into "审核,复核"; a plain node name is unchanged.
                data.name = nameList[i].Trim(new char[] { ',' });
                string nodeName = data.name;
                string sqlf = @"select 字段集,表名 from 工单流程节点配置表 " +
                                   "where 流程名称 = '" + EscapeSqlText(flowName) + "' and 节点名称 = '" + EscapeSqlText(nodeName) + "'";
                // A grouped name reads the configuration of every member node through an IN list
                // such as '审核','复核'.
                if (nodeName.Contains(','))
                {
                    string nodeNames = GetFieldSql(nodeName);
                    sqlf = @"select 字段集,表名 from 工单流程节点配置表 " +
                                   "where 流程名称 = '" + EscapeSqlText(flowName) + "' and 节点名称 in (" + nodeNames + ")";
                }


                DataTable dtf = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlf);
                foreach (DataRow fRow in dtf.Rows)
                {
                    string tablename = CityServer.Lawer.DBTool.ToString(fRow["表名"]);
                    string fields = CityServer.Lawer.DBTool.ToString(fRow["字段集"]);
                    // 字段集 is a comma list of field names turned into a quoted IN list; an empty
                    // set is skipped just below.
                    string fieldsSql = GetFieldSql(fields);
                    if (string.IsNullOrWhiteSpace(fields))
                    {
                        continue;
                    }
                    string sql2 = "select * from 工单表字段配置表 where 表名 = '" + EscapeSqlText(tablename) + "' and 字段名 in (" + fieldsSql + ")";
                    DataTable submitFields = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2);
                    if (submitFields == null || submitFields.Rows.Count < 1)
                    {
                        continue;
                    }
                    foreach (DataRow fieldRow in submitFields.Rows)
                    {
                        string fieldName = CityServer.Lawer.DBTool.ToString(fieldRow["字段名"]);
                        // Each field's value for this case is fetched with its own query on 工单编号.
                        string sql3 = "select " + fieldName + " from " + tablename + " where 工单编号 = '" + EscapeSqlText(caseNo) + "'";
                        string fieldValue = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql3));
                        if (filterType.Contains(CityServer.Lawer.DBTool.ToString(fieldRow["形态"])))
                        {
                            FileDataModal fItem = new FileDataModal();
                            fItem.fieldName = CityServer.Lawer.DBTool.ToString(fieldRow["字段名"]);
                            FileTypeModal item = new FileTypeModal();
                            item.type = CityServer.Lawer.DBTool.ToString(fieldRow["形态"]);
                            // For file fields the stored value is passed on unchanged as the paths
                            // string.
                            item.paths = CityServer.Lawer.DBTool.ToString(fieldValue);
                            fItem.fileData = item;

                            fileList.Add(fItem);
                        }
                        else
                        {
                            TableValue item = new TableValue();
                            item.FieldName = fieldName;
                            // A time field whose value contains "1900" is cleared, so it counts as
                            // not filled.
                            if (CityServer.Lawer.DBTool.ToString(fieldRow["形态"]).Contains("时间") && !string.IsNullOrWhiteSpace(fieldValue))
                            {
                                if (fieldValue.Contains("1900"))
                                {
                                    fieldValue = "";
                                }
                            }
                            item.FieldValue = fieldValue;
                            valueList.Add(item);
                            // The schema comes from the field configuration row and is forced
                            // read-only for display.
                            FieldSchema schema = FlowConfigOper.GetFieldSchemaByDataRow(fieldRow, 0);
                            schema.ReadOnly = 1;
                            group.Schema.Add(schema);
                            // allField counts every plain field and finishField counts the
                            // non-empty ones. indexVal reads "finished/all"; for example, 3 of 5
                            // filled gives "3/5".
                            allField++;
                            if (!string.IsNullOrWhiteSpace(fieldValue))
                            {
                                finishField++;
                            }
                        }
                    }
                }
                groupsList.Add(group);
                otherData.indexVal = finishField + "/" + allField;
                flowNodeMeta.Groups = groupsList;
                flowNodeMeta.Values = valueList;
                otherData.flowNodeMeta = flowNodeMeta;
                data.files = fileList;
                // After the loop, count holds the largest number of file fields found in any
                // single node entry.
                if (fileList.Count > count)
                    count = fileList.Count;
                data.otherData = otherData;
                // nodeName may be a comma group; GetFinish expands it into an IN list.
                data.isFinish = GetFinish(flowName, caseNo, nodeName);
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// 获取指定结束节点的起始节点ID
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public string GetStnod(string flowId, string nodeId)
        {
            string stnod = "";
            // Returns the STNOD of a relation row whose ENDNOD is nodeId. GetProjectFlowData
            // treats a blank value as having no start node.
            string sql = @"select STNOD from FLOWTEMPRLA where 流程ID = '" + EscapeSqlText(flowId) + "' and ENDNOD = '" + EscapeSqlText(nodeId) + "'";
            stnod = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
            return stnod;
        }
        public string GetNodeName(string flowId, string stnod)
        {
            string name = "";
            // The subquery picks every end node of the start node. The names are joined with
            // trailing commas and then prefixed with one, so each name sits as ",x," for the
            // Contains check in GetProjectFlowData. When there are no rows the result is ",",
            // which trims to an empty name.
            string sql = @"select ENDNOD from FLOWTEMPRLA where 流程ID = '" + EscapeSqlText(flowId) + "' and STNOD = '" + EscapeSqlText(stnod) + "'";
            string sql2 = @"select 节点名称 from FLOWNODE where 流程ID = '" + EscapeSqlText(flowId) + "' and 节点ID in (" + sql + ")";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2);
            foreach (DataRow row in dt.Rows)
            {
                name += CityServer.Lawer.DBTool.ToString(row["节点名称"]) + ",";
            }
            name = "," + name;
            return name;
        }
        /// <summary>
        /// Splits on commas, drops empty pieces, and quotes each escaped piece; for example "a,,b,"
        /// becomes "'a','b'" and an empty input gives "".
        /// </summary>
        public string GetFieldSql(string str)
        {
            string sql = "";
            for (int j = 0; j < str.Split(',').Length; j++)
            {
                if (str.Split(',')[j] == "")
                {
                    continue;
                }
                sql += "'" + EscapeSqlText(str.Split(',')[j]) + "',";
            }
            sql = sql.Trim(',');
            return sql;
        }
        /// <summary>
        /// 判断某节点是否办结
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="caseNo"></param>
        /// <param name="nodeNames"></param>
        /// <returns></returns>
        public bool GetFinish(string flowName, string caseNo, string nodeNames)
        {
            // Returns true when at least one case record for this case sits at any of the named
            // nodes with 办结时间 set, so a single finished node is enough for a group.
            bool b = false;
            string nodeNamesIn = GetFieldSql(nodeNames);
            //暂时办结判断根据所有节点判断
            string sql = @"select T.* from LANDFLOWGLOB T join (select B.流程ID,B.活动ID from FLOWCTRLTBL A join FLOWNODE B on A.流程ID = B.流程ID 
                            where A.流程名称 = '" + EscapeSqlText(flowName) + "' and B.节点名称 in (" + nodeNamesIn + ")) C on T.流程ID = C.流程ID and T.活动ID = C.活动ID " +
                          "where 案件编号 = '" + EscapeSqlText(caseNo) + "'  and T.办结时间 is not NULL";
            string exMsg = "";
            int ret = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out exMsg);
            if (ret > 0)
                b = true;
            return b;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, for
            // example a'b becomes a''b; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
