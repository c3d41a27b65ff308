/*
 * Supports the work order flow. GetFieldSchemaByDataRow turns one field-configuration row into a
 * FieldSchema, and TableSchemaOverride uses it on 工单表字段覆盖配置表 rows to overwrite matching entries of
 * a caller's schema list in place. SetTimeLimitByCaseInfo reads the time-limit rules for the node
 * a case just reached and computes a predicted finish. It upserts 工单时限记录表 and, at end nodes,
 * writes 及时 or 超期 to the work order table and optionally the event table. The remaining methods
 * list the nodes a case has passed, stamp the event's update status on hand-over, and collect
 * distinct column values for account screening.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using MyToos;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex;

using Peldavia.MapGISCitySvr.WorkFlowEngine;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.LogManager;
using System.ComponentModel;
using NPOI.HSSF.Util;
using Peldavia.MapGISCitySvr;


namespace TelnoDex
{
    public partial class FlowConfigOper
    {
        #region 工单功能实现
        /// <summary>
        /// 根据字段配置，组织一个字段描述模型
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="readOnly"></param>
        /// <returns></returns>
        public static FieldSchema GetFieldSchemaByDataRow(DataRow dr, int readOnly = 0)
        {
            //处理“值选择器”
            string[] dropShape = new string[] { "值选择器", "平铺值选择器", "可编辑值选择器", "值复选器" };
            // For these dropdown-like shapes, a ConfigInfo without a comma is treated as a data
            // dictionary name rather than a literal option list.
            List<string> dropShapeList = dropShape.ToList();

            // Visible is always 1 here; TableSchemaOverride copies it onto overridden fields.
            FieldSchema alias = new FieldSchema();
            alias.Visible = 1;
            alias.TableName = dr["表名"].ToString();
            alias.FieldName = dr["字段名"].ToString();
            alias.Alias = dr["别名"].ToString();
            alias.UIGroup = dr["界面分组"].ToString();
            alias.Type = dr["类型"].ToString();
            alias.Shape = dr["形态"].ToString();
            alias.Unit = dr["单位"].ToString();
            alias.ConfigInfo = dr["配置信息"].ToString();
            // Only a dictionary with more than one node is expanded, into its node names joined by
            // commas. With zero or one node, ConfigInfo keeps the dictionary name.
            if (dropShapeList.Contains(alias.Shape) && !string.IsNullOrWhiteSpace(alias.ConfigInfo) && !alias.ConfigInfo.Contains(","))
            {
                List<DataDict> dictdt = WorkFlowSupport.getDataDict(alias.ConfigInfo);
                if (dictdt != null && dictdt.Count > 1)
                {
                    List<string> dictNames = new List<string>();
                    foreach (DataDict dict in dictdt)
                    {
                        dictNames.Add(dict.NODENAME);
                    }
                    alias.ConfigInfo = string.Join(",", dictNames.ToArray());
                }
            }
            alias.PresetValue = dr["预设值"].ToString();
            alias.RowSpan = DBTool.ToInt(dr["横跨距"]);
            alias.ColSpan = DBTool.ToInt(dr["纵跨距"]);
            //只有GIS编号和区域名称字段可按传入的只读状态设置
            if (readOnly == 1 && (alias.FieldName == "GIS编号" || alias.FieldName == "区域名称"))
                alias.ReadOnly = readOnly;
            else
                alias.ReadOnly = DBTool.ToInt(dr["只读"]);

            alias.ValidateRule = dr["验证规则"].ToString();
            alias.AllowCorrect = DBTool.ToInt(dr["可否补正"]);
            // The following columns are optional on the row's table. When one is missing, ShowCss
            // defaults to 大 and Order to 0, while IsSync and the trigger settings keep
            // FieldSchema's own defaults.
            if (dr.Table.Columns.Contains("表格样式"))
                alias.ShowCss = DBTool.ToString(dr["表格样式"]);
            else
                alias.ShowCss = "大";
            if (dr.Table.Columns.Contains("显示顺序"))
            {
                alias.Order = DBTool.ToInt(dr["显示顺序"]);
            }
            else
                alias.Order = 0;
            if (dr.Table.Columns.Contains("同步到事件"))
            {
                alias.IsSync = DBTool.ToInt(dr["同步到事件"]);
            }
            //触发异常审批字段
            if (dr.Table.Columns.Contains("触发异常值"))
            {
                alias.TriggerProblemValue = DBTool.ToString(dr["触发异常值"]);
            }
            if (dr.Table.Columns.Contains("触发事件"))
            {
                alias.TriggerEvent = DBTool.ToString(dr["触发事件"]);
            }
            if (dr.Table.Columns.Contains("触发事件字段集"))
            {
                alias.TriggerEventFields = DBTool.ToString(dr["触发事件字段集"]);
            }

            //如果验证规则里没有maxlength，则自动添加maxlength参数
            if (!alias.ValidateRule.Contains("maxlength"))
            {
                // Looks up the column's SQL Server type and byte length in sys.columns, with table
                // and field bound as parameters. The test for an existing rule is case-sensitive,
                // so "MaxLength" would not block the addition.
                string strSql = @"select 
                      name,type_name(system_type_id)as 类型,
                      max_length as 长度
                     from sys.columns where object_id=object_id(@TableName)
                     and name = @FieldName";
                List<DbPara> paraList = new List<DbPara>();
                paraList.Add(DbPara.New("TableName", alias.TableName));
                paraList.Add(DbPara.New("FieldName", alias.FieldName));
                DataTable dtFieldInfo = DatabaseHelper.Instance.ExecuteDataTable(strSql, paraList.ToArray());
                // Nothing is added unless exactly one column matches, so an unknown table or field
                // leaves ValidateRule unchanged.
                if (dtFieldInfo != null && dtFieldInfo.Rows.Count == 1)
                {
                    // Contains("varchar") covers both varchar and nvarchar. A max_length of -1
                    // marks a (max) column, which gets no limit.
                    if (dtFieldInfo.Rows[0]["类型"].ToString().ToLower().Contains("varchar"))
                    {
                        if (DBTool.ToInt(dtFieldInfo.Rows[0]["长度"]) != -1)
                        {
                            // max_length counts bytes, and halving turns it into characters for
                            // nvarchar: nvarchar(50) reports 100, which gives maxlength:50.
                            int max = DBTool.ToInt(dtFieldInfo.Rows[0]["长度"]) / 2;
                            alias.ValidateRule = alias.ValidateRule + ",maxlength:" + max;
                            // Trimming commas drops the leading separator when ValidateRule
                            // started empty: "" becomes ",maxlength:50", then "maxlength:50".
                            alias.ValidateRule = alias.ValidateRule.Trim(new char[] { ',' });
                        }
                    }
                }
            }
            return alias;
        }
        /// <summary>
        /// 工单经过时限规则的开始或结束节点时，按规则和字段值计算预计完成时间并记录；到达结束节点时标记及时或超期
        /// </summary>
        /// <returns></returns>
        public static int SetTimeLimitByCaseInfo(FlowInfoPostParam param, List<FieldSchema> schemaList, string operTable)
        {
            string errMsg = "";
            //当前到达本节点的时间
            string curArriveTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            int ret = 0;
            List<DbPara> paraList = new List<DbPara>();
            paraList.Add(DbPara.New("FlowName", param.caseInfo.FlowName));
            paraList.Add(DbPara.New("NodeName", param.caseInfo.NodeName));
            // Selects the rules of this flow whose start or end node is the current node. One node
            // can match several rules, and each is handled independently in the loop.
            string strSql = @"select * from 工单时限规则配置表
                            where 流程名称 = @FlowName and (开始节点 = @NodeName or 结束节点 = @NodeName)";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, paraList.ToArray());
            // A null table ends the method with 0. An empty table also returns 0, because the loop
            // never runs.
            if (dt == null)
            {
                //没有对应的时限规则，可以没有
                return 0;
            }
            List<DbPara> execParaList = new List<DbPara>();
            foreach (DataRow dr in dt.Rows)
            {
                //针对单个规则组织4个信息
                TimeLimitLog timeLimitLog = new TimeLimitLog();
                // The column named by DEFAULT_IDENTITY_NAME gives the rule ID that, together with
                // the case number, keys the rows of 工单时限记录表.
                timeLimitLog.RuleID = DBTool.ToString(dr[DEFAULT_IDENTITY_NAME]);
                timeLimitLog.CaseNO = param.caseInfo.CaseNo;
                timeLimitLog.StartTime = curArriveTime;
                //默认的时限
                double timeLimitHour = 0;
                //时限选择字段集
                string dictConfigInfo = "";
                //当前传入的选择时限的值
                string timeLimitValue = "";
                //预计完成时间
                string predictDoneTime = "";
                //字段类型
                string fieldType = "";
                //时限默认单位是小时
                timeLimitHour = DBTool.ToDouble(dr["默认时限"]);
                //计算出时限小时数
                if (DBTool.ToString(dr["时限对应字段"]) != "" && schemaList != null)
                {
                    // Finds the schema entry for the rule's 时限对应字段 and the value posted for it in
                    // flowNodeMeta. fieldType is set only when a value was posted, so an unposted
                    // field leaves the default limit in force.
                    foreach (FieldSchema f in schemaList)
                    {
                        if (f.FieldName == DBTool.ToString(dr["时限对应字段"]))
                        {
                            dictConfigInfo = f.ConfigInfo;

                            foreach (TableValue fv in param.flowNodeMeta.Values)
                            {
                                if (fv.FieldName == DBTool.ToString(dr["时限对应字段"]))
                                {
                                    timeLimitValue = fv.FieldValue;
                                    fieldType = f.Type;
                                }
                            }
                        }
                    }
                    // This step needs both a posted type and a ConfigInfo. A time-typed field
                    // without ConfigInfo still reaches the direct-deadline branch below, since
                    // that test looks only at fieldType.
                    if (fieldType != "" && dictConfigInfo != "")
                    {
                        //非时间类字段：按数据字典把选择值换算成时限
                        if ("时间" != fieldType && "仅时间" != fieldType && "日期" != fieldType && "日期月份" != fieldType)
                        {
                            List<DataDict> getDict = WorkFlowSupport.getDataDict(dictConfigInfo);
                            DataDict dictItem = getDict.FirstOrDefault(k => k.NODENAME.ToString() == timeLimitValue);
                            // The posted value is matched against dictionary node names, and the
                            // matching node's NODEVALUE becomes the limit; with no match, the
                            // posted value itself is read as a number. Example: a node 紧急 with
                            // value 4 and posted 紧急 give 4; posted "8" gives 8.
                            timeLimitHour = dictItem == null ? DBTool.ToDouble(timeLimitValue) : DBTool.ToDouble(dictItem.NODEVALUE);
                        }
                    }
                }
                //计算出预计办结完成时间串
                if (("时间" == fieldType || "仅时间" == fieldType || "日期" == fieldType || "日期月份" == fieldType) && timeLimitValue != "")
                {
                    // For date and time fields the posted value is already the deadline, and it is
                    // stored as given without reformatting.
                    predictDoneTime = timeLimitValue;
                }
                else if ("自然日" == DBTool.ToString(dr["时限单位"]))
                {
                    // Under 自然日, timeLimitHour holds days: a limit of 3 moves the arrival time
                    // three calendar days ahead at the same clock time.
                    DateTime predictTimespan = Convert.ToDateTime(curArriveTime);
                    predictTimespan = predictTimespan.AddDays(timeLimitHour);
                    predictDoneTime = predictTimespan.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else if ("工作日" == DBTool.ToString(dr["时限单位"]))
                {
                    // Only holidays later than the database's current time are loaded. A null
                    // result returns 0 at once, skipping this rule's record and every later rule.
                    string strSqlGetHoliday = string.Format(@"select * from 节假日申请表 where 节假日期 > GETDATE()");
                    DataTable dtHoliday = DatabaseHelper.Instance.ExecuteDataTable(strSqlGetHoliday);
                    if (dtHoliday == null)
                    {
                        return 0;
                    }
                    // Counting starts from DateTime.Now rather than curArriveTime. Each of the
                    // timeLimitHour days adds one day, plus one extra day for each holiday within
                    // a day of the running date. Days not listed in 节假日申请表, weekends included,
                    // count as working days. A fractional limit rounds up, because the loop runs
                    // while i < limit.
                    DateTime predictTimespan = DateTime.Now;
                    for (int i = 0; i < timeLimitHour; i++)
                    {
                        foreach (DataRow item in dtHoliday.Rows)
                        {
                            // Holiday rows are scanned in the order returned, and the scan stops
                            // at the first holiday more than a day ahead. Example: arrival at
                            // 10:00 on day D with a holiday dated D+1. D 10:00 plus a day is not
                            // before D+1 00:00, so the date steps to D+1 10:00, and the loop's own
                            // day then gives D+2 10:00 for a one-day limit.
                            if (predictTimespan < Convert.ToDateTime(item["节假日期"]))
                            {
                                if (predictTimespan.AddDays(1) < Convert.ToDateTime(item["节假日期"]))
                                {
                                    break;
                                }
                                predictTimespan = predictTimespan.AddDays(1);
                            }
                        }
                        predictTimespan = predictTimespan.AddDays(1);
                    }
                    predictDoneTime = predictTimespan.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else//小时
                {
                    // The default unit is hours; for example, a limit of 24 yields arrival plus
                    // one day.
                    DateTime predictTimespan = Convert.ToDateTime(curArriveTime);
                    predictTimespan = predictTimespan.AddHours(timeLimitHour);
                    predictDoneTime = predictTimespan.ToString("yyyy-MM-dd HH:mm:ss");
                }
                // The same predicted finish serves the start and rollback statements; the end-node
                // statement does not use it.
                timeLimitLog.PredictDoneTime = predictDoneTime;
                //写入工单时限记录表：存在则更新，否则插入
                //工单经过开始/结束节点时更新
                if (dr["开始节点"].ToString() == param.caseInfo.NodeName)
                {
                    strSql = @"merge into dbo.工单时限记录表 t
                                      using
                                      (
	                                    select @RuleID 规则ID, @CaseNo 工单编号
                                      ) s on t.规则ID = s.规则ID and t.工单编号 = s.工单编号
                                      when matched then
                                        update set t.规则ID=s.规则ID,t.工单编号=s.工单编号,t.开始时间=@StartTime,t.预计完成时间=@PredictDoneTime,t.实际完成时间=null,t.现状标志 = 1
                                      when not matched then
	                                    insert (规则ID,工单编号,开始时间,预计完成时间,实际完成时间,现状标志) values (s.规则ID,s.工单编号,@StartTime,@PredictDoneTime,null,1);";
                    // execParaList is rebuilt for each rule so that parameters from an earlier
                    // rule are not reused.
                    execParaList = new List<DbPara>();
                    execParaList.Add(DbPara.New("RuleID", timeLimitLog.RuleID));
                    execParaList.Add(DbPara.New("CaseNo", timeLimitLog.CaseNO));
                    execParaList.Add(DbPara.New("StartTime", timeLimitLog.StartTime));
                    execParaList.Add(DbPara.New("PredictDoneTime", timeLimitLog.PredictDoneTime));
                }
                else if (dr["结束节点"].ToString() == param.caseInfo.NodeName)
                {
                    // At an end node only the actual finish and 现状标志 0 are written. When no start
                    // record exists, a row is inserted without a start or predicted time.
                    strSql = @"merge into dbo.工单时限记录表 t
                                      using 
                                      (
	                                    select @RuleID 规则ID, @CaseNo 工单编号
                                      ) s on t.规则ID = s.规则ID and t.工单编号 = s.工单编号
                                      when matched then
                                        update set t.规则ID=s.规则ID,t.工单编号=s.工单编号,t.实际完成时间=@DoneTime,t.现状标志=0
                                      when not matched then
	                                    insert (规则ID,工单编号,实际完成时间,现状标志) values (s.规则ID,s.工单编号,@DoneTime,0);";
                    execParaList = new List<DbPara>();
                    execParaList.Add(DbPara.New("RuleID", timeLimitLog.RuleID));
                    execParaList.Add(DbPara.New("CaseNo", timeLimitLog.CaseNO));
                    execParaList.Add(DbPara.New("DoneTime", curArriveTime));
                }
                //应对回退情况：
                //从后面节点回退——重新更新开始时间、预计完成时间，更新现状标志位
                if (param.caseInfo.Direction == -1)
                {
                    strSql = @"merge into dbo.工单时限记录表 t
                                      using 
                                      (
	                                    select @RuleID 规则ID, @CaseNo 工单编号
                                      ) s on t.规则ID = s.规则ID and t.工单编号 = s.工单编号
                                      when matched then
                                        update set t.规则ID=s.规则ID,t.工单编号=s.工单编号,t.开始时间=@ArriveTime,t.预计完成时间=@PredictDoneTime,t.实际完成时间=null,t.现状标志=0
                                      when not matched then
	                                    insert (规则ID,工单编号,开始时间,预计完成时间,现状标志) values (s.规则ID,s.工单编号,@ArriveTime,@PredictDoneTime,0);";
                    execParaList = new List<DbPara>();
                    execParaList.Add(DbPara.New("RuleID", timeLimitLog.RuleID));
                    execParaList.Add(DbPara.New("CaseNo", timeLimitLog.CaseNO));
                    execParaList.Add(DbPara.New("ArriveTime", curArriveTime));
                    execParaList.Add(DbPara.New("PredictDoneTime", timeLimitLog.PredictDoneTime));
                }
                // ret holds the result of the last statement run, so with several rules the return
                // reflects only the final one.
                if (!string.IsNullOrWhiteSpace(strSql))
                {
                    ret = DatabaseHelper.Instance.ExecuteNonQuery(strSql, execParaList.ToArray());
                }
                //到达结束节点时：按预计完成时间将工单标记为及时或超期
                try
                {
                    // This check also runs after a rollback, so a case rolled back onto an end
                    // node is still marked against its stored predicted finish.
                    if (dr["结束节点"].ToString() == param.caseInfo.NodeName)
                    {
                        string okColName = DBTool.ToString(dr["超期对应字段"]);
                        string okColValue = "";
                        if (!string.IsNullOrWhiteSpace(okColName))
                        {
                            List<DbPara> syncParaList = new List<DbPara>();
                            syncParaList.Add(DbPara.New("TableName", operTable));
                            syncParaList.Add(DbPara.New("FieldName", okColName));
                            DataTable dtSync = DatabaseHelper.Instance.ExecuteDataTable("select 同步到事件 from dbo.工单表字段配置表 where 表名 = @TableName and 字段名 = @FieldName", syncParaList.ToArray());
                            // The 同步到事件 setting of the 超期对应字段 in operTable's field configuration
                            // decides the event-table sync; a missing configuration row counts as
                            // 0.
                            int isSync = (dtSync != null && dtSync.Rows.Count > 0) ? DBTool.ToInt(dtSync.Rows[0][0]) : 0;
                            if (DatabaseHelper.Instance.ExistColumn(operTable, okColName, out errMsg))
                            {
                                strSql = @"select 预计完成时间 from 工单时限记录表 where 规则ID = @RuleID and 工单编号 = @CaseNo";
                                List<DbPara> queryParaList = new List<DbPara>();
                                queryParaList.Add(DbPara.New("RuleID", DBTool.ToString(dr[DEFAULT_IDENTITY_NAME])));
                                queryParaList.Add(DbPara.New("CaseNo", param.caseInfo.CaseNo));
                                DataTable dtPredict = DatabaseHelper.Instance.ExecuteDataTable(strSql, queryParaList.ToArray());
                                // The predicted finish is read back from 工单时限记录表 rather than taken
                                // from predictDoneTime, so it reflects the upsert above. A missing
                                // row throws, and the catch turns that into a return of 0.
                                string predictDoneTimeForSet = DBTool.ToDateString(dtPredict.Rows[0][0].ToString());
                                // A finish at or before the predicted time is 及时, otherwise 超期:
                                // with a predicted 18:00, arrival at 17:30 gives 及时 and arrival at
                                // 18:30 gives 超期. Both strings must parse as DateTime, or the
                                // catch applies.
                                okColValue = DateTime.Parse(predictDoneTimeForSet) >= DateTime.Parse(curArriveTime) ? "及时" : "超期";
                                //已标记为超期的不再改写
                                strSql = string.Format(@"update {0} set {1} = @OkValue where 工单编号 = @CaseNo and ({1} != '超期' or {1} is null)",
                                    operTable, okColName);
                                List<DbPara> updateParaList = new List<DbPara>();
                                updateParaList.Add(DbPara.New("OkValue", okColValue));
                                updateParaList.Add(DbPara.New("CaseNo", param.caseInfo.CaseNo));
                                ret = DatabaseHelper.Instance.ExecuteNonQuery(strSql, updateParaList.ToArray());
                            }
                            //同时，更新到事件表中
                            if (isSync == 1 && DatabaseHelper.Instance.ExistColumn(param.caseInfo.EventMainTable, okColName, out errMsg))
                            {
                                // Table and column names are formatted into the text because SQL
                                // parameters cannot stand for identifiers; only the value and the
                                // event code are bound.
                                strSql = string.Format(@"update {0} set {1} = @OkValue where 事件编号 = @EventCode",
                                    param.caseInfo.EventMainTable, okColName);
                                List<DbPara> eventParaList = new List<DbPara>();
                                eventParaList.Add(DbPara.New("OkValue", okColValue));
                                eventParaList.Add(DbPara.New("EventCode", param.caseInfo.EventCode));
                                ret = DatabaseHelper.Instance.ExecuteNonQuery(strSql, eventParaList.ToArray());
                            }
                        }

                    }
                }
                catch (Exception)
                {
                    // Any exception in the marking step ends the whole method with 0, leaving
                    // later rules unprocessed.
                    return 0;
                }
            }
            return ret;
        }

        /// <summary>
        /// 用工单表字段覆盖配置表中该表、该流程的配置覆盖字段配置列表中的同名字段
        /// </summary>
        /// <param name="flowInfoConfig"></param>
        /// <param name="schemaList">字段配置列表</param>
        /// <param name="tableGroup">子系统表名</param>
        /// <returns></returns>
        public static List<FieldSchema> TableSchemaOverride(FlowInfoConfig flowInfoConfig, List<FieldSchema> schemaList, string tableGroup = "")
        {
            // Override rows are keyed by table and flow name. When FieldGroup is set they are
            // further limited to its fields; otherwise the whole override set is read.
            string strSql = @"select * from 工单表字段覆盖配置表 where 表名 = @TableName and 流程名称 = @FlowName";
            List<DbPara> paraList = new List<DbPara>();
            paraList.Add(DbPara.New("TableName", flowInfoConfig.TableName));
            paraList.Add(DbPara.New("FlowName", flowInfoConfig.FlowName));
            if (flowInfoConfig.FieldGroup != "")
            {
                // Example: FieldGroup ",A,B," is trimmed to "A,B" and adds "and 字段名 in
                // (@Field0,@Field1)", with A and B bound as parameter values.
                string[] fields = flowInfoConfig.FieldGroup.Trim(',').Split(',');
                for (int i = 0; i < fields.Length; i++)
                {
                    if (i == 0)
                    {
                        strSql += string.Format(" and 字段名 in (@Field{0}", i);
                    }
                    else
                    {
                        strSql += string.Format(",@Field{0}", i);
                    }
                    paraList.Add(DbPara.New("Field" + i, fields[i]));
                }
                strSql += ")";
            }
            DataTable dtOverride = DatabaseHelper.Instance.ExecuteDataTable(strSql, paraList.ToArray());

            //数据读取成功
            if (dtOverride != null && dtOverride.Rows.Count > 0)
            {
                //准备一个覆盖过的field列表
                List<FieldSchema> schemaOverrideList = new List<FieldSchema>();
                //包装覆盖表数据模型
                foreach (DataRow dr in dtOverride.Rows)
                {
                    // Each override row goes through GetFieldSchemaByDataRow, so dictionary
                    // expansion and the maxlength lookup apply to it too, with readOnly left at 0.
                    FieldSchema alias = GetFieldSchemaByDataRow(dr);
                    schemaOverrideList.Add(alias);
                }
                // The caller's FieldSchema objects are changed in place and the same list is
                // returned; entries without an override are left alone. Table and field names
                // match case-insensitively, and the first matching override wins.
                foreach (FieldSchema dataItem in schemaList)
                {
                    FieldSchema aliasItem = null;

                    foreach (FieldSchema oItem in schemaOverrideList)
                    {
                        if (string.Compare(dataItem.TableName, oItem.TableName, true) == 0 && string.Compare(dataItem.FieldName, oItem.FieldName, true) == 0)
                        {
                            aliasItem = oItem;
                            break;
                        }
                    }

                    // Order, ShowCss, IsSync and the trigger settings are not copied, so those
                    // keep their base values.
                    if (aliasItem != null)
                    {
                        dataItem.Alias = aliasItem.Alias;
                        dataItem.UIGroup = aliasItem.UIGroup;
                        dataItem.TableGroup = aliasItem.TableGroup;
                        dataItem.Type = aliasItem.Type;
                        dataItem.Shape = aliasItem.Shape;
                        dataItem.Unit = aliasItem.Unit;
                        dataItem.ConfigInfo = aliasItem.ConfigInfo;
                        dataItem.PresetValue = aliasItem.PresetValue;
                        dataItem.RowSpan = aliasItem.RowSpan;
                        dataItem.ColSpan = aliasItem.ColSpan;
                        dataItem.ReadOnly = aliasItem.ReadOnly;
                        dataItem.ValidateRule = aliasItem.ValidateRule;
                        dataItem.AllowCorrect = aliasItem.AllowCorrect;
                        dataItem.Visible = aliasItem.Visible;
                    }
                }
            }
            return schemaList;
        }

        /// <summary>
        /// 【多流程回退】活动流程图
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="isOver"></param>
        /// <returns></returns>
        public static List<string> FetchFlowMap(string caseNo, out bool isOver)
        {
            string strSql = "";
            string errMsg = "";
            isOver = false;
            // Single quotes are doubled before caseNo goes into the quoted literals of both
            // queries below.
            string safeCaseNo = (caseNo ?? string.Empty).Replace("'", "''");
            #region 数据处理逻辑
            //活动流程图
            strSql = string.Format(@"SELECT
	                                        t.*, ctl.[流程名称],
	                                        node.[节点名称],
	                                        node.[节点类型]
                                        FROM
	                                        (
		                                        SELECT
			                                        *, ROW_NUMBER () OVER (
				                                        PARTITION BY [活动ID]
				                                        ORDER BY
					                                        ID0 DESC
			                                        ) rank
		                                        FROM
			                                        LANDFLOWGLOB
		                                        WHERE
			                                        [案件编号] = '{0}'
	                                        ) t
                                        LEFT JOIN FLOWCTRLTBL ctl ON t.流程ID = ctl.[流程ID]
                                        LEFT JOIN FLOWNODE node ON ctl.[流程ID] = node.[流程ID]
                                        AND t.活动ID = node.[活动ID]
                                        WHERE
	                                        rank = 1
                                            order by node.序号
                                        ", safeCaseNo);
            // For each activity ID, the ROW_NUMBER window keeps only the latest LANDFLOWGLOB row
            // (highest ID0). That row is joined to its flow and node definitions and ordered by
            // the node's 序号. Any query error is rethrown as an Exception carrying the error text.
            DataTable dtTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                throw new Exception(errMsg);
            //当前所在的活动名称
            strSql = string.Format(@"select 活动名称 from FLOWDOINGCASE where 案件编号 = '{0}'", safeCaseNo);
            DataTable dtNode = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            string nodeName = "";
            // No row in FLOWDOINGCASE means the case is no longer in progress, so isOver becomes
            // true and nodeName stays empty.
            if (dtNode == null || dtNode.Rows.Count == 0)
            {
                //流程已经结束，传空值，前端判断
                nodeName = "";
                isOver = true;
            }
            else
            {
                nodeName = DBTool.ToString(dtNode.Rows[0]["活动名称"]);
            }
            //组织数据，如果更在定位之前则返回
            List<string> allNodeList = new List<string>();
            // Node names are collected in 序号 order up to and including the current node: nodes A,
            // B, C, D with current node C give [A, B, C]. If the current node's name is not found,
            // every node is returned.
            foreach (DataRow dr in dtTable.Rows)
            {
                string nn = DBTool.ToString(dr["节点名称"]);
                if (nn == nodeName)
                {
                    allNodeList.Add(nn);
                    break;
                }
                allNodeList.Add(nn);
            }
            #endregion
            return allNodeList;
        }
        /// <summary>
        /// 【多流程回退】活动流程图--详情推荐
        /// 使用流程节点表中的序号属性；当前节点也包含在返回列表中
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="isOver"></param>
        /// <returns></returns>
        public static List<string> FetchFlowMapForDetail(string caseNo, out bool isOver)
        {
            List<string> allNodeList = new List<string>();
            string strSql = "";
            string errMsg = "";
            isOver = false;
            // Single quotes are doubled as in FetchFlowMap. The activity query below differs by
            // keeping a row only when 现状标志 is not 1 or 历史标志 is 1.
            string safeCaseNo = (caseNo ?? string.Empty).Replace("'", "''");
            #region 数据读取逻辑
            //活动流程图
            strSql = string.Format(@"SELECT
	                                        t.*, ctl.[流程名称],
	                                        node.[节点名称],
	                                        node.[节点类型]
                                        FROM
	                                        (
		                                        SELECT
			                                        *, ROW_NUMBER () OVER (
				                                        PARTITION BY [活动ID]
				                                        ORDER BY
					                                        ID0 DESC
			                                        ) rank
		                                        FROM
			                                        LANDFLOWGLOB
		                                        WHERE
			                                        [案件编号] = '{0}'
	                                        ) t
                                        LEFT JOIN FLOWCTRLTBL ctl ON t.流程ID = ctl.[流程ID]
                                        LEFT JOIN FLOWNODE node ON ctl.[流程ID] = node.[流程ID]
                                        AND t.活动ID = node.[活动ID]
                                        WHERE
	                                        rank = 1 and (现状标志!=1 or 历史标志=1) 
                                            order by node.序号
                                        ", safeCaseNo);
            DataTable dtTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // A failed activity query returns the empty list instead of throwing, and isOver stays
            // false.
            if (!string.IsNullOrEmpty(errMsg))
            {
                return allNodeList;
            }
            //当前所在的活动名称
            strSql = string.Format(@"select 活动名称 from FLOWDOINGCASE where 案件编号 = '{0}'", safeCaseNo);
            DataTable dtNode = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            string nodeName = "";
            if (dtNode == null || dtNode.Rows.Count == 0)
            {
                //流程已经结束，传空值，前端判断
                nodeName = "";
                isOver = true;
            }
            else
            {
                nodeName = DBTool.ToString(dtNode.Rows[0]["活动名称"]);
            }
            //组织数据，如果更在定位之前则返回（环节名称中会有重复值，但是需要兼顾）
            foreach (DataRow dr in dtTable.Rows)
            {
                // Collection stops at the first node that carries the current activity's name.
                // Node names can repeat, so a later node with the same name is never reached.
                string nn = DBTool.ToString(dr["节点名称"]);
                if (nn == nodeName)
                {
                    allNodeList.Add(nn);
                    break;
                }
                allNodeList.Add(nn);
            }
            //增加判断逻辑，万一在办节点缺失了，则只要返回就有值，不然做详情会报错
            if (allNodeList.Count == 0 && !string.IsNullOrWhiteSpace(nodeName))
            {
                // When nothing was collected but the case is still in progress, the current
                // activity alone is returned so that callers get at least one entry.
                allNodeList.Add(nodeName);
            }
            #endregion
            return allNodeList;
        }

        /// <summary>
        /// 办结或回退涉及到下一环节，更新事件表的更新状态和更新时间
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int UpdateEventStatusWhenHandOverFlow(FlowInfoPostParam param)
        {
            // A missing param or caseInfo gives -1 without touching the database.
            if (param == null || param.caseInfo == null)
            {
                return -1;
            }
            string updateStatus = param.caseInfo.UpdateEvent;
            if (string.IsNullOrWhiteSpace(updateStatus))
                updateStatus = string.Empty;
            else
                updateStatus = updateStatus.Trim();
            // Only the table name and the current local time, as yyyy-MM-dd HH:mm:ss text, are
            // formatted into the statement. The trimmed status (empty when blank) and the event
            // code are bound as parameters.
            string strSql = string.Format(@"update {0} set 更新状态=@EventStatus,更新时间='{2}' where 事件编号=@EventCode", param.caseInfo.EventMainTable, updateStatus, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            List<DbPara> paraList = new List<DbPara>();
            paraList.Add(DbPara.New("EventStatus", updateStatus));
            paraList.Add(DbPara.New("EventCode", param.caseInfo.EventCode));
            int ret = -1;
            // Any database exception is swallowed and -1 is returned; otherwise the result is
            // ExecuteNonQuery's count.
            try
            {
                ret = DatabaseHelper.Instance.ExecuteNonQuery(strSql, paraList.ToArray());
            }
            catch (Exception)
            {
            }
            return ret;
        }


        #region 账户筛选功能
        /// <summary>
        /// 账户筛选功能--返回一个表名对应字段的可选池
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="fields"></param>
        /// <param name="statusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        internal List<string> GetAccountScreening(string accountName, string fields, out string statusCode, out string strErrMsg)
        {
            List<string> resultList = new List<string>();
            statusCode = "0000";
            strErrMsg = "";
            DatabaseHelper dbHelper = DatabaseHelper.Instance;
            //取得账户的表信息
            List<AccountConfig> accountConfigs = GetAccountConfigInfo(accountName, out statusCode, out strErrMsg);
            if (accountConfigs == null)
            {
                return resultList;
            }
            // Only the first account configuration is used.
            AccountConfig accountConfigModel = accountConfigs[0];
            if (!string.IsNullOrWhiteSpace(accountConfigModel.DataSource))
            {
                // A configured DataSource makes every read below go through a new DatabaseHelper
                // for that source instead of the shared instance.
                dbHelper = new DatabaseHelper(accountConfigModel.DataSource, true);
            }
            string[] fieldList = fields.Split(',');
            foreach (string f in fieldList)
            {
                //从表里取得值域（这里设计成不能太大，否则数据量大） 
                string strDataList = "";
                string columnErrMsg = "";
                // Blank names, and names that are not columns of the account's table, are skipped
                // without error.
                if (string.IsNullOrWhiteSpace(f) || !dbHelper.ExistColumn(accountConfigModel.TableName, f, out columnErrMsg))
                {
                    continue;
                }
                // The field is bracket-quoted with any ] doubled, so a name with spaces or
                // brackets stays one identifier; the table name is used as configured.
                string quotedField = "[" + f.Replace("]", "]]") + "]";
                // Distinct values exclude rows whose 是否删除 is 1, while null counts as not deleted.
                string strSql = string.Format(@"select distinct {0} from {1} where (是否删除 <>1 or 是否删除 is null) ", quotedField, accountConfigModel.TableName);
                DataTable dtData = dbHelper.ExecuteDataTable(strSql, strErrMsg);
                if (String.IsNullOrEmpty(strErrMsg) && dtData != null && dtData.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtData.Rows)
                    {
                        string v = DBTool.ToString(dr[f]);
                        strDataList += v + ",";
                    }
                    // Each field yields one "name:v1,v2" entry; for example, fields "区域,类型" can
                    // give ["区域:东,西", "类型:甲"]. A field with no rows, or with error text present,
                    // adds nothing.
                    resultList.Add(f + ":" + strDataList.TrimEnd(','));
                }
            }
            return resultList;
        }
        #endregion
        #endregion
    }
}
