/*
 * The partial EventMethod class reads work-order and event data from SQL Server configuration
 * tables. GetAllowCorrectInfos builds a FlowTableInfo for one case. It starts from the event's
 * virtual node, adds a config for each node the user handled that is still in the flow map, loads
 * feedback settings, and then builds per-table metadata that lists the correctable fields. Once
 * the case is finished, every field is locked. The smaller helpers report whether an event has a
 * case or has ended, load event details, work out time-limit status and read delay requests. Two
 * methods return SQL text that unions every reported event table into one query, adding a missing
 * 是否删除 column first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using Newtonsoft.Json;
using TelnoDex.JsonClass;
using TelnoDex.CaseFlowManage;
using CityWorkFlow;
using Peldavia.Framework.ExpEx;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet.WorkFlowService;
using MelveTec.WorkFlowDotNet.Interface;
using CityWorkFlow.Module;
using TelnoDex.Common;
using TelnoDex.CaseManage;
using System.Data;
using TelnoDex.CaseManageNCDemo;
using Peldavia.MapGISCitySvr.Lawer;
using MelveTec.WorkFlowDotNet;
using CityServer.Lawer.CaseLog.Module;
using CityServer.Lawer.Erp;
using TelnoDex.DemoNCClick;

namespace TelnoDex
{
    public partial class EventMethod
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps the value inside one T-SQL string literal, so
            // O'Neil becomes O''Neil. A null input returns null, and string.Format renders a null
            // argument as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// On success, statusCode stays 0000 unless GetTableMeta overwrites it. On a failure the
        /// method returns null with statusCode 1004, and errMsg usually carries an EX1004 prefix.
        /// </summary>
        public static FlowTableInfo GetAllowCorrectInfos(string userID, string eventCode, string caseNo, string flowName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            FlowTableInfo flowTableInfo = new FlowTableInfo();

            string tableName = "";
            // The virtual node's table, templates and FieldGroup seed the first TableMetaData. Its
            // FieldGroup is later passed to GetTableMeta for every table.
            FlowInfoConfig fic = ToolMethod.GetEventFakeNode(eventCode, caseNo, out tableName);


            // Only a scalar of exactly 1 for 是否结束 counts as a finished case further down. The
            // errMsg from this call is overwritten by later queries.
            string existsSql = string.Format("select 是否结束 from  dbo.工单流程状态表 where 工单编号='{0}'", EscapeSqlValue(caseNo));

            int is_Exist_Record = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(existsSql, out errMsg));
            // The virtual config goes into FlowInfoConfig first. It therefore takes part in every
            // later loop over that list, including the AllowCorrect reset and the schema
            // overrides.
            flowTableInfo.FlowInfoConfig.Add(fic);


            TableMetaData tmd = new TableMetaData();
            tmd.TableName = fic.TableName;
            tmd.TableAlias = fic.TableAlias;
            tmd.ExportTemp = fic.ExportTemp;
            tmd.ShowTemp = fic.ShowTemp;
            tmd.ShowCss = fic.ShowCss;
            tmd.FlowNodeMeta = ToolMethod.GetEventFakeMeta(fic.TableName, eventCode, fic.FieldGroup);
            flowTableInfo.TableMetaDatas.Add(tmd);
            //获取当前用户所经办的所有节点
            string nodeStr = FlowMethod.GetUndertakeNodesByUserID(caseNo, userID);

            // The handled nodes come back joined by the 、 mark. For example, "受理、派遣" splits into
            // two node names.
            string[] nodeArr = nodeStr.Split('、');
            bool isFirst = false;
            // isFirst is set by FetchFlowMapForDetail and is only used to decide the fallback when
            // no handled node is on the map.
            List<string> flowNodes = FlowConfigOper.FetchFlowMapForDetail(caseNo, out isFirst);

            List<string> res = new List<string>();
            // This intersects the handled nodes with the flow map in nodeArr order. For nodeArr
            // {A,B} and flowNodes {B,C}, res becomes {B}. A name listed twice in flowNodes is
            // added twice.
            foreach (string n in nodeArr)
            {
                foreach (string fn in flowNodes)
                {
                    if (fn == n)
                    {
                        res.Add(fn);
                    }



                }

            }
            //如果经办节点为空且是第一个办理人的则将经办节点放到查看详情中
            if ((res == null || res.Count == 0) && isFirst)
            {
                // For the first handler, every handled node is used, even ones missing from the
                // flow map.
                res.AddRange(nodeArr);

            }
            // res is never null here, so in practice only an empty list reaches the 1004 return.
            if (res == null || res.Count == 0)
            {
                statusCode = "1004";
                errMsg = string.Format("EX{0}：当前用户的经办节点不在流程地图中，存在撤回或退单，无法查看详情", statusCode);
                return null;
            }


            string sql = string.Format(@"select nc.*, tc.*
                                            from 工单流程节点配置表 nc
                                            left join 工单表配置表 tc on tc.表名 = nc.表名
                                            where nc.流程名称 = '{0}'", EscapeSqlValue(flowName));
            // For res {A,B}, this appends " and 节点名称 in ('A','B') ". The feedback query and
            // table-name query below rebuild the same list.
            sql += string.Format(" and 节点名称 in ({0}) ", string.Join(",", res.Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A table with zero rows is not treated as an error here. The "no node config" message
            // is used only when dt is null and no errMsg was given.
            if (!string.IsNullOrWhiteSpace(errMsg) || dt == null)
            {
                statusCode = "1004";
                if (!string.IsNullOrWhiteSpace(errMsg))
                    errMsg = string.Format("EX{0}：{1}", statusCode, errMsg);
                else
                    errMsg = string.Format("EX{0}：工单流程节点配置表中没有经办节点的相关信息，请检查...", statusCode);
                return null;
            }

            foreach (DataRow row in dt.Rows)
            {
                FlowInfoConfig fc = new FlowInfoConfig();
                // The freshly built object is discarded; GetFlowInfoConfig's result is the one
                // that gets stored.
                fc = FlowConfigOper.GetFlowInfoConfig(row, false);
                // Real handled nodes are marked edit, unlike the virtual node added earlier.
                fc.ViewState = "edit";
                fc.NodeType = FlowMethod.GetFlowNodeType(fc.FlowName, fc.NodeName);
                flowTableInfo.FlowInfoConfig.Add(fc);

                // Assist modules from every node are appended as returned, without removing
                // duplicates.
                List<AssistModule> ams = ToolMethod.GetAssistModule(fc.FlowName, fc.NodeName);
                foreach (AssistModule am in ams)
                {
                    flowTableInfo.AssistModules.Add(am);
                }
            }

            // 2018-12-17 添加 查询反馈内容
            string tmpsql = "";
            tmpsql = string.Format(@"select 流程名称,节点名称,反馈名称 from dbo.工单流程节点配置表 where 流程名称 = '{0}' and 节点名称 in ({1})", EscapeSqlValue(flowName), string.Join(",", res.Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            // This overload takes no errMsg, and dt is reused for each lookup below.
            dt = DatabaseHelper.Instance.ExecuteDataTable(tmpsql);
            List<FeedbackInfo> fbList = new List<FeedbackInfo>();
            // foreach reads dt.Rows once at the start, so reassigning dt inside the loop does not
            // change which rows are enumerated.
            foreach (DataRow row in dt.Rows)
            {
                FeedbackInfo fb = new FeedbackInfo();
                fb.FBBiz = DBTool.ToString(row["反馈名称"]);
                tmpsql = string.Format(@"select top 1 设备反馈表,包含字段集,排除字段集 from dbo.设备养护反馈配置表  with(nolock) where 业务名称 = '{0}'", EscapeSqlValue(fb.FBBiz));
                dt = DatabaseHelper.Instance.ExecuteDataTable(tmpsql);
                // When no maintenance feedback config matches, the FeedbackInfo is still added but
                // carries only FBBiz.
                if (dt.Rows.Count > 0)
                { 
                    fb.FBTable = dt.Rows[0]["设备反馈表"].ToString();
                    fb.FBIncludeFields = dt.Rows[0]["包含字段集"].ToString();
                    fb.FBExcludeFields = dt.Rows[0]["排除字段集"].ToString();
                }
                fbList.Add(fb);
            }

            flowTableInfo.Feedback = fbList;
            //查询系统配置节点，并存储配置的表名称

            List<string> tableNames = new List<string>();

            // The left joins select nothing from FLOWCTRLTBL or FLOWNODE. They can only repeat t1
            // rows, and the loop at 175 removes those duplicates.
            sql = string.Format(@"SELECT t1.表名 FROM 工单流程节点配置表 t1 LEFT JOIN FLOWCTRLTBL t2 ON t1.[流程名称] = t2.[流程名称] 
                      LEFT JOIN FLOWNODE t3 ON t2.[流程ID] = t3.[流程ID] AND t1.[节点名称] = t3.[节点名称] 
                      WHERE t1.流程名称 = '{0}'", EscapeSqlValue(flowName)); ;
            //根据数据集合，组成成串
            string Nodes = "";
            foreach (var node in res)
            {
                Nodes += string.Format("'{0}',", EscapeSqlValue(node));
            }
            // TrimEnd drops the last comma, so {A,B} gives 'A','B', the same list shape as at 104.
            Nodes = Nodes.TrimEnd(',');
            sql += string.Format(" AND t1.[节点名称] IN ({0}) ORDER BY t1.表名 asc", Nodes);
            DataTable qdt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // This path returns null with 1004 but without the EX prefix. errMsg holds whatever
            // the helper reported.
            if (qdt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                return null;
            }
            string tableName1;
            // The table names arrive sorted by 表名 ascending, and each distinct name is kept once
            // in that order.
            foreach (DataRow row in qdt.Rows)
            {
                tableName1 = DBTool.ToString(row["表名"]);
                if (!tableNames.Contains(tableName1))
                {
                    tableNames.Add(tableName1);
                }

            }
            // One TableMetaData is built for each distinct table. A blank table name is skipped
            // before any query runs.
            for (int i = 0; i < tableNames.Count; i++)
            {
                TableMetaData tmd1 = new TableMetaData();
                tmd1.TableName = tableNames[i];
                if (string.IsNullOrWhiteSpace(tmd1.TableName))
                {
                    continue;
                }
                foreach (FlowInfoConfig fic1 in flowTableInfo.FlowInfoConfig)
                {
                    // When the case has ended, every config, including the virtual one, loses
                    // AllowCorrect before its field group can be collected. Repeating this for
                    // each table has no further effect.
                    if (is_Exist_Record == 1)
                    {
                        fic1.AllowCorrect = 0;//工单已结束时，设置为不允许补正
                    }

                    // Field groups from matching correctable configs are joined. For example,
                    // "f1,f2" and "f3" give "f1,f2,f3,", and the Trim on the next step turns that
                    // into "f1,f2,f3".
                    if (fic1.TableName == tmd1.TableName && fic1.AllowCorrect == 1 && !string.IsNullOrWhiteSpace(fic1.FieldGroup))
                    {
                        tmd1.CorrectFields += fic1.FieldGroup;
                        tmd1.CorrectFields += ",";
                    }

                }
                tmd1.CorrectFields = tmd1.CorrectFields.Trim(',');


                // The select at 222 reads tc.表格样式, so the column is added as varchar(50) if it is
                // missing. Any exception is swallowed; if the column still does not exist, the
                // query fails and the check at 228 returns null.
                if (DatabaseHelper.Instance.ExistColumn("工单表配置表", "表格样式", out errMsg) == false)
                {
                    string[] tbls = new string[] { "工单表配置表" };
                    string[] cols = new string[] { "表格样式" };
                    string[] coltypes = new string[] { "varchar(50)" };
                    try
                    {
                        DatabaseHelper.Instance.InsertColumn(tbls, cols, coltypes,ref errMsg);
                    }
                    catch (Exception)
                    {
                    }
                }
                // The inner join with information_schema.columns drops any configured field that
                // has no physical column in the table.
                sql = string.Format(@"select fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板, tc.表格样式
                                                        from 工单表字段配置表 fc
                                                        left join 工单表配置表 tc on tc.表名 = fc.表名
                                                        inner join information_schema.columns cl on fc.表名 = cl.TABLE_NAME and fc.字段名 = cl.COLUMN_NAME
                                                        where fc.表名 = '{0}' order by fc.显示顺序 asc", EscapeSqlValue(tmd1.TableName));
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // Unlike the node query, an empty result here is an error, because the table needs
                // at least one configured field.
                if (!string.IsNullOrWhiteSpace(errMsg) || dt == null || dt.Rows.Count == 0)
                {
                    statusCode = "1004";
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        errMsg = string.Format("EX{0}：{1}", statusCode, errMsg);
                    }
                    else
                    {
                        errMsg = string.Format("EX{0}：在工单表字段配置表中没有找到字段配置信息...", statusCode);
                    }
                    return null;
                }
                List<string> colNames = new List<string>();
                foreach (DataRow field in dt.Rows)
                {
                    string colName = DBTool.ToString(field["字段名"]);
                    colNames.Add(colName);
                }
                // Values are read for every configured column, not just the correctable ones.
                List<TableValue> values = ToolMethod.GetTableValue(tableNames[i], caseNo, colNames, flowTableInfo.FlowInfoConfig);

                // The joined table-level settings repeat on every row, so the first row supplies
                // them.
                tmd1.TableAlias = DBTool.ToString(dt.Rows[0]["表别名"]);
                tmd1.ExportTemp = DBTool.ToString(dt.Rows[0]["导出模板"]);
                tmd1.ShowTemp = DBTool.ToString(dt.Rows[0]["显示模板"]);
                tmd1.ShowCss = DBTool.ToString(dt.Rows[0]["表格样式"]);

                sql = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 表名 = '{0}'
", EscapeSqlValue(tmd1.TableName));

                // This fragment starts with "and". It relies on the newline that ends the previous
                // fragment for spacing.
                sql += @"and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME
";
                // For CorrectFields "f1,f3", this builds " and 字段名 in ('f1', 'f3') order by 显示顺序
                // asc". An empty CorrectFields splits into one empty entry, which gives in (''),
                // so ordinary field names do not match.
                string[] arrCols = tmd1.CorrectFields.Split(',');
                string orderSentence = "";
                for (int i2 = 0; i2 < arrCols.Length; i2++)
                {
                    if (i2 == 0)
                    {
                        orderSentence += string.Format(" and 字段名 in ('{0}'", EscapeSqlValue(arrCols[i2]));
                    }
                    else
                    {
                        orderSentence += string.Format(", '{0}'", EscapeSqlValue(arrCols[i2]));
                    }

                }
                orderSentence += ") order by 显示顺序 asc\n";
                sql += orderSentence;

                DataTable fieldDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // An empty fieldDt is accepted here. It simply leaves no correctable fields.
                if (!string.IsNullOrWhiteSpace(errMsg) || fieldDt == null)
                {
                    statusCode = "1004";
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        errMsg = string.Format("EX{0}：{1}", statusCode, errMsg);
                    }
                    else
                    {
                        errMsg = string.Format("EX{0}：在工单表字段配置表中没有找到经办节点的可补正字段...", statusCode);
                    }
                    return null;
                }

                List<string> realCols = new List<string>();
                List<FieldSchema> fss = new List<FieldSchema>();
                foreach (DataRow field in fieldDt.Rows)
                {
                    string colName = DBTool.ToString(field["字段名"]);
                    realCols.Add(colName);

                    // Each row becomes a FieldSchema via GetFieldSchemaByDataRow with a second
                    // argument of 0.
                    FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(field, 0);
                    fss.Add(fs);
                }

                // Each config for this table applies its override in FlowInfoConfig order,
                // starting from the raw schemas. The virtual node's override therefore runs first,
                // and later ones work on its result.
                List<FieldSchema> realFSS = fss;
                foreach (FlowInfoConfig fic1 in flowTableInfo.FlowInfoConfig)
                {
                    if (fic1.TableName == tmd1.TableName)
                    {
                        realFSS = FlowConfigOper.TableSchemaOverride(fic1, realFSS, "");
                    }
                }

                List<string> reals = new List<string>();
                // CorrectFields is rebuilt from the overridden schemas and replaces the
                // FieldGroup-based value. For example, if overrides leave AllowCorrect 1 only on
                // f1, the result is "f1".
                foreach (FieldSchema fs in realFSS)
                {
                    if (fs.AllowCorrect == 1)
                    {
                        reals.Add(fs.FieldName);
                    }
                }
                string[] fixedCols = reals.ToArray();
                tmd1.CorrectFields = string.Join(",", fixedCols);

                FlowConfigOper flowConfigOper = new FlowConfigOper();
                // The out values replace statusCode and errMsg, so after the loop they reflect the
                // last table processed.
                List<FlowNodeMeta> fnms = flowConfigOper.GetTableMeta(tableNames[i], flowTableInfo.FlowInfoConfig, fic.FieldGroup, out statusCode, out errMsg); //虚节点也只显示FieldGroup中的
                // A null result becomes an empty FlowNodeMeta. Otherwise only the first returned
                // meta is used.
                if (fnms == null)
                {
                    tmd1.FlowNodeMeta = new FlowNodeMeta();
                }
                else
                {
                    tmd1.FlowNodeMeta = fnms[0];
                }
                //工单已结束，则分组都设置为不允许修改
                if (is_Exist_Record == 1)
                {
                    // For a finished case, every field in every group is locked, whatever the
                    // overrides decided.
                    foreach (SchemaGroup sg in tmd1.FlowNodeMeta.Groups)
                    {
                        foreach (FieldSchema fs in sg.Schema)
                        {
                            fs.AllowCorrect = 0;
                        }
                    }
                }

                tmd1.FlowNodeMeta.Values = values;
                string toSearchTableName = "";
                // If an entry for the same table already exists, such as the one added at 63, it
                // is replaced. Its CorrectFields is appended to tmd1's value as-is. Breaking right
                // after Remove ends the enumeration before the modified list is read again.
                foreach (TableMetaData tmd2 in flowTableInfo.TableMetaDatas)
                {
                    if (tmd2.TableName == tmd1.TableName)
                    {
                        toSearchTableName = tmd2.CorrectFields;
                        flowTableInfo.TableMetaDatas.Remove(tmd2);
                        break;
                    }
                }
                tmd1.CorrectFields += toSearchTableName;
                // The merged entry goes to the end of TableMetaDatas, so the replaced entry's
                // position and other settings are not kept.
                flowTableInfo.TableMetaDatas.Add(tmd1);
            }

            return flowTableInfo;
        }

        /// <summary>
        /// 获取事件是否已经生成工单
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <returns>0没有生成，1生成工单</returns>
        public static int GetEventRelatedCaseFlag(string eventCode)
        {
            string errMsg = "";

            string sql = "select * from dbo.工单流程状态表 where 事件编号 = '{0}'";
            // Any error text or a count below 1 yields 0, so a failed query reads as "no case".
            int count = DatabaseHelper.Instance.GetRecordCount(string.Format(sql, EscapeSqlValue(eventCode)), out errMsg);
            if (count < 1 || errMsg != "")
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 获取事件是否已经生成工单
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <param name="flowEventCodes">已生成的事件编号集合</param>
        /// <returns>0没有生成，1生成工单</returns>
        public static int GetEventRelatedCaseFlag(string eventCode, List<string> flowEventCodes)
        {
            // This overload answers from a preloaded list without querying. The match uses exact,
            // case-sensitive string equality, and a null list yields 0.
            if (flowEventCodes != null && flowEventCodes.Contains(eventCode))
            {
                return 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// 获取事件是否已经结束
        /// </summary>
        /// <param name="eventCode">事件编码</param>
        /// <returns>0未结束，1结束</returns>
        public static int GetEventFinishFlag(string eventCode)
        {
            string errMsg = "";

            // Only rows with 是否结束 = 1 count. An error also yields 0, reading as "not finished".
            string sql = "select * from dbo.工单流程状态表 where 事件编号 = '{0}' and 是否结束 = 1";
            int count = DatabaseHelper.Instance.GetRecordCount(string.Format(sql, EscapeSqlValue(eventCode)), out errMsg);
            if (count < 1 || errMsg != "")
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 查询事件详情
        /// </summary>
        /// <param name="tableName">主表名</param>
        /// <param name="eventCode">事件编码</param>
        /// <returns>返回事件详情，FlowNodeMeta</returns>
        public static FlowNodeMeta GetEventDetailInfo(string tableName, string eventName, string eventCode, string fieldGroup)
        {

            FlowNodeMeta fss = new FlowNodeMeta();
            // A blank table name returns null before any query runs.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return null;
            }
            //用于配置字段表格
            List<FieldSchema> origFS = new List<FieldSchema>();
            List<TableValue> tvs = new List<TableValue>();
            try
            {
                //避免字段集合为空的情况
                string sql = string.Format(@"select * from 工单事件配置表 where 事件名称 = '{0}'", EscapeSqlValue(eventName));
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // When the config table has 显示字段集, the first row's value replaces the caller's
                // fieldGroup. Otherwise the parameter is kept as passed.
                if (dt.Columns.Contains("显示字段集"))
                {
                    fieldGroup = dt.Rows[0]["显示字段集"].ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }

            //根据表名称查询表结构
            origFS = ToolMethod.GetFieldSchemaByTableName(tableName, fieldGroup);
            fss.Groups = ToolMethod.GetSchemaGroupByFieldSchema(origFS);
            //根据工单编码，表名查询每一个字段的值
            tvs = ToolMethod.GetEventTableValue(tableName, eventCode, fieldGroup);

            fss.Values = tvs;

            return fss;

        }

        /// <summary>
        /// 根据工单编号和当前经办节点，查询案件是否超时
        /// </summary>
        /// <param name="CaseNo">工单编号</param>
        /// <param name="ActiveName">案件操作节点名称</param>
        /// <returns>返回超时状态，0正常，1超时</returns>
        public static List<string> OverTimeQuery(string CaseNo, string ActiveName)
        {
            // The result always has four entries: status "1" overdue or "0" not, the display text,
            // the time-record ID, and whole seconds. All four are empty strings when no usable
            // record exists.
            string errMsg = "";
            List<string> resList = new List<string>();
            string RecReturn = "";
            string DelayInfo = "";
            string TableName = "";
            string RecID = "";
            string restSecond = "";
            // This picks the most recent time record for the case whose rule ends at ActiveName.
            string sql = string.Format(@"select top 1 timeRec.*, timeSet.流程名称, timeSet.规则名称, timeSet.开始节点, 
                                            timeSet.结束节点, timeSet.默认时限, timeSet.时限对应字段
                                            from 工单时限记录表 timeRec
                                            left join 工单时限规则配置表 timeSet on timeRec.规则ID = timeSet.ID
                                            where 工单编号 = '{0}' and timeSet.结束节点 = '{1}' order by timeRec.开始时间 desc", EscapeSqlValue(CaseNo), EscapeSqlValue(ActiveName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || dt.Rows.Count == 0)
            {
                resList.Add(RecReturn);
                resList.Add(DelayInfo);
                resList.Add(RecID);
                resList.Add(restSecond);
                return resList;
            }
            DataRow row = dt.Rows[0];
            string rule = DBTool.ToString(row["规则名称"]);
            string startTime = DBTool.ToDateString(row["开始时间"]);
            string endTime = DBTool.ToDateString(row["预计完成时间"]);
            string starSite = DBTool.ToString(dt.Rows[0]["开始节点"]);
            string endSite = DBTool.ToString(dt.Rows[0]["结束节点"]);
            // With the query's 结束节点 filter, this early return only happens when endSite differs
            // from ActiveName under C#'s ordinal comparison even though the database matched them.
            if (ActiveName != starSite && endSite != ActiveName)
            {
                resList.Add(RecReturn);
                resList.Add(DelayInfo);
                resList.Add(RecID);
                resList.Add(restSecond);
                return resList;
            }

            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                resList.Add(RecReturn);
                resList.Add(DelayInfo);
                resList.Add(RecID);
                resList.Add(restSecond);
                return resList;
            }

            // The date strings from DBTool.ToDateString are parsed back with Convert.ToDateTime,
            // which uses the current culture.
            DateTime startDate = Convert.ToDateTime(startTime);
            DateTime endDate = Convert.ToDateTime(endTime);

            // Ticks are wrapped in TimeSpans so the two points can be subtracted. Duration makes
            // the span non-negative either way.
            TimeSpan startDateTemp = new TimeSpan(startDate.Ticks);
            TimeSpan endDateTemp = new TimeSpan(endDate.Ticks);

            DateTime nowTime = DateTime.Now;
            TimeSpan nowTimeTemp = new TimeSpan(nowTime.Ticks);

            TimeSpan SpanTemp = new TimeSpan(nowTime.Ticks);
            string overText = rule;
            // When the current time equals the due time exactly, the case counts as not overdue,
            // with zero remaining.
            if (nowTime > endDate)
            {
                RecReturn = "1";
                // For example, a due time of 10:00 with the current time at 12:30:15 on the same
                // day gives "1", the text rule+"超出：0天2小时30分钟15秒", and 9015 seconds.
                SpanTemp = nowTimeTemp.Subtract(endDateTemp).Duration();
                overText += "超出：";
            }
            else
            {
                RecReturn = "0";
                SpanTemp = endDateTemp.Subtract(nowTimeTemp).Duration();
                overText += "剩余：";

            }
            resList.Add(RecReturn);
            DelayInfo = overText + SpanTemp.Days.ToString() + "天" + SpanTemp.Hours.ToString() + "小时" + SpanTemp.Minutes.ToString() + "分钟" + SpanTemp.Seconds.ToString() + "秒";
            resList.Add(DelayInfo);
            resList.Add(DBTool.ToString(row["ID"]));
            // The seconds are the rounded absolute span, so they are positive in both cases.
            // RecReturn tells whether the time is overdue or remaining.
            restSecond = DBTool.ToString(Math.Round(SpanTemp.TotalSeconds));
            resList.Add(restSecond);
            return resList;
        }

        /// <summary>
        /// 根据工单编号，从延期表中查询数据
        /// </summary>
        /// <param name="caseList">工单编程集合</param>
        public static List<DelayInfo> ApplyDelayQuery(List<string> caseList)
        {
            string errMsg = "";
            List<DelayInfo> resDelay = new List<DelayInfo>();
            // An empty list returns an empty result without touching the database.
            if (caseList.Count < 1)
            {
                return resDelay;
            }
            // A database without the delay table yields an empty list rather than an error.
            bool flag = DatabaseHelper.Instance.ExistTable("工单延期申请表", out errMsg);
            if (!flag)
            {
                return resDelay;
            }

            // For example, {"A1","B2"} becomes 'A1','B2' for the IN clause.
            string casesStr = string.Join(",", caseList.Select(s => string.Format("'{0}'", EscapeSqlValue(s))));
            string sql = "select * from [工单延期申请表] where 工单编号 in (" + casesStr + ")";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return resDelay;
            }

            // Optional columns are checked once before the loop, and a missing one yields "" in
            // every DelayInfo. 申请人, 申请时间, 申请原因 and 延期节点 are read unconditionally, so a missing one
            // throws from the DataRow indexer.
            bool isExist = DatabaseHelper.Instance.ExistColumn("工单延期申请表", "审批人", out errMsg);
            bool xIsExist = DatabaseHelper.Instance.ExistColumn("工单延期申请表", "审批意见", out errMsg);
            bool xxIsExist = DatabaseHelper.Instance.ExistColumn("工单延期申请表", "审批时间", out errMsg);
            bool xxxIsExist = DatabaseHelper.Instance.ExistColumn("工单延期申请表", "延期状态", out errMsg);
            bool xxxxIsExist = DatabaseHelper.Instance.ExistColumn("工单延期申请表", "流程名称", out errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                resDelay.Add(new DelayInfo
                {
                    caseNo = DBTool.ToString(dr["工单编号"]),
                    applyMan = DBTool.ToString(dr["申请人"]),
                    applyTime = DBTool.ToDateString(dr["申请时间"]),
                    applyReason = DBTool.ToString(dr["申请原因"]),
                    applyState = xxxIsExist ? DBTool.ToString(dr["延期状态"]) : "",
                    applyFlowName = xxxxIsExist ? DBTool.ToString(dr["流程名称"]) : "",
                    applyNodeName = DBTool.ToString(dr["延期节点"]),//添加延期节点过滤
                    replyMan = isExist ? DBTool.ToString(dr["审批人"]) : "",
                    replyReason = xIsExist ? DBTool.ToString(dr["审批意见"]) : "",
                    replyTime = xxIsExist ? DBTool.ToDateString(dr["审批时间"]) : ""
                });
            }


            return resDelay;
        }


        /// <summary>
        /// 事件上报（业务平台）查询，关联事件表获取全部事件信息
        /// </summary>
        /// <param name="bizType">业务类型</param>
        /// <param name="eventName">查询事件名称</param>
        /// <returns>全部事件相关信息</returns>
        public static string GetAllEventInfoSql(string bizType, string eventName)
        {
            // The method returns SQL text rather than results. The config query and any column
            // additions run immediately.
            string errMsg = "";
            string sql = string.Format("select * from dbo.工单事件配置表 where 是否上报 =1 ");

            // bizType is a comma list. For example, "供水,排水" becomes 业务类型 in ('供水','排水').
            sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", bizType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and 事件名称 = '{0}'", EscapeSqlValue(eventName));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            int maxCol = 0;
            // UNION ALL needs every branch to have the same column count. maxCol is the largest
            // number of summary fields, and shorter branches are padded to it.
            foreach (DataRow row in dt.Rows)
            {
                int curCol = row["摘要字段"].ToString().Split(',').Length;
                maxCol = Math.Max(curCol, maxCol);
            }

            sql = @"select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,现场图片,是否删除";
            List<string> existsMakeDel = new List<string>();
            List<string> notExistsMakeDel = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                // The 业务类型 value is taken from this config row, so each branch carries its own
                // business type even when several config rows share a main table.
                sql += string.Format(",N'{0}' as 业务类型", EscapeSqlValue(row["业务类型"].ToString()));

                // For maxCol 2 and 摘要字段 "c", this yields cast(c as varchar(500)) as 摘要0 and '' as
                // 摘要1. The names are placed as raw column expressions. An empty 摘要字段 splits into
                // one empty entry, giving '' as 摘要0.
                string[] cols = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxCol; j++)
                {
                    if (cols.Length <= j || cols[j] == "")
                    {
                        sql += "," + @"'' as 摘要" + j;
                    }
                    else
                        sql += ", cast(" + cols[j] + " as varchar(500)) as " + "摘要" + j;
                }


                //处理是否删除字段为null的情况

                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", out errMsg))
                {
                    notExistsMakeDel.Add(row["事件主表"].ToString());
                }



                sql += " from " + row["事件主表"].ToString();
                // When IsMultEventCommonTable returns true, each branch is limited to its own
                // 事件名称, so a main table shared by several events is not read once per config row.
                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + EscapeSqlValue(row["事件名称"].ToString()) + "'";
                }
                // The loop stops after the last row so that no trailing "union all" is left.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                else
                    sql += string.Format(" union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,现场图片,是否删除");
            }

            bool bexists;
            if (notExistsMakeDel.Count > 0)
            {
                // Each queued table gets 是否删除 as int. The return value and errMsg from this call
                // are not checked.
                bexists = DatabaseHelper.Instance.InsertColumn(notExistsMakeDel.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }

            string StartDate;
            string EndDate;
            // Today and tomorrow at yyyy-MM-dd bound the "reported today" window. Strict
            // comparisons exclude exactly midnight at both ends.
            StartDate = DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd");
            EndDate = DBTool.ToDateString(DateTime.Now.AddDays(1), "yyyy-MM-dd");
            //根据条件，处理事件-业务关联查询
            sql = string.Format(@"select T.*,eventConfig.业务类型,eventConfig.字段集,eventConfig.事件主表 from ({0}) T 
                                    left join dbo.工单事件配置表 eventConfig on eventConfig.事件名称 = T.事件名称
                                    where (T.事件状态 in ('待处理','待审核','处理中') or (T.上报时间 > '{1}' and T.上报时间 < '{2}'))", sql, StartDate, EndDate);
            
            // A null 是否删除 counts as not deleted, so rows from newly added columns stay visible.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return sql;
        }




        /// <summary>
        /// 上报历史查询
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns>上报历史查询语句</returns>
        public static string GetEventReportHistorySql(string userID, string dateFrom, string dateTo)
        {
            string errMsg = "";
            // userID is turned into an int with DBTool.ToInt before both user lookups.
            string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            string departMent = WorkFlowSupport.GetDepartmentByUserID3(DBTool.ToInt(userID));


            // An empty string is returned instead of SQL when the user's name or department cannot
            // be found.
            if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(departMent))
            {
                return "";
            }


            //查询最大摘要列数
            string sql = string.Format("select * from dbo.工单事件配置表 where 是否上报 =1");
            // Unlike GetAllEventInfoSql, this has no business-type filter: every reported event
            // config contributes a branch.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            int maxCol = 0;
            foreach (DataRow row in dt.Rows)
            {
                int curCol = row["摘要字段"].ToString().Split(',').Length;
                maxCol = Math.Max(curCol, maxCol);
            }

            sql = @"select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,现场图片,是否删除";
            List<string> existsMakeDel = new List<string>();
            List<string> notExistsMakeDel = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                sql += string.Format(",N'{0}' as 业务类型", EscapeSqlValue(row["业务类型"].ToString()));

                string[] cols = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxCol; j++)
                {
                    if (cols.Length <= j || cols[j] == "")
                    {
                        sql += "," + @"'' as 摘要" + j;
                    }
                    else
                        sql += ", cast(" + cols[j] + " as varchar(500)) as " + "摘要" + j;
                }
                //处理是否删除字段为null的情况
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", out errMsg))
                {
                    notExistsMakeDel.Add(row["事件主表"].ToString());
                }
                
                sql += " from " + row["事件主表"].ToString();
                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + EscapeSqlValue(row["事件名称"].ToString()) + "'";
                }
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                else
                    sql += string.Format(" union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,现场图片,是否删除");
            }

            bool bexists;
            if (notExistsMakeDel.Count > 0)
            {
                bexists = DatabaseHelper.Instance.InsertColumn(notExistsMakeDel.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }


            // History keeps every status except 无效, instead of the open-or-today filter.
            sql = string.Format(@"select T.*,eventConfig.业务类型,eventConfig.字段集,eventConfig.事件主表 from ({0}) T 
                                    left join dbo.工单事件配置表 eventConfig on eventConfig.事件名称 = T.事件名称
                                    where T.事件状态 <> '无效'", sql);
           
            // The rows are limited to reports made by this user's name within this user's
            // department.
            if (!string.IsNullOrWhiteSpace(userName))
                sql += string.Format(" and T.上报人名称 = '{0}'", EscapeSqlValue(userName));
            if (!string.IsNullOrWhiteSpace(departMent))
                sql += string.Format(" and T.上报人部门 = '{0}'", EscapeSqlValue(departMent));
            
            //时间范围查询
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime StartDate = new DateTime();
                DateTime EndDate = new DateTime();
                DateTime.TryParse(dateFrom, out StartDate);
                DateTime.TryParse(dateTo, out EndDate);
                // Adding one day and using <= keeps all of the dateTo day. A dateTo at midnight of
                // day D admits reports up to midnight of D+1.
                EndDate = EndDate.AddDays(1);
                // DateTime.ToString() formats both bounds with the current culture before they are
                // placed in the SQL text.
                sql += string.Format(" and T.上报时间 > '{0}' and T.上报时间 <= '{1}'", StartDate.ToString(), EndDate.ToString());
            }
            
            // Soft-deleted rows are excluded here in the same way as in GetAllEventInfoSql.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return sql;
        }

    }
}
