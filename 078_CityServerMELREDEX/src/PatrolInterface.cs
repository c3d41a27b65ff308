/*
 * Hooks into the case workflow by overriding CaseManagerInjection members that the engine invokes
 * at fixed points. These points are before maintenance feedback, after a table insert, before case
 * creation, after a handback, after an event report and after a case finishes. Each hook checks a
 * table, flow or event name and acts only on the matching ones. Unmatched input passes through,
 * returning true or doing nothing. The event-report and finish hooks act as a pair on the same
 * device ledger column: a hazard report sets 设备状态 to '异常', and finishing that case sets it back to
 * '正常'. All dynamic SQL goes through EscapeSql for string values and QuoteName for table names.
 */
using System;
using System.Linq;
using CityServer.Lawer;
using TelnoDex;
using System.Data;
using CityServer.DataTypes;
using Peldavia.MapGISCitySvr.Plug.ServiceManage;
using CityWorkFlow.Module;
using CityServer.LogManager;

namespace CityServer.MELREDEX
{
    /// <summary>
    /// Signals success or failure back to the engine either through a bool return with out
    /// statusCode and errMsg, or, for the void hooks, by acting or returning silently.
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// 养护反馈前的校验(巡逻使用)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bizName">业务名称</param>
        /// <param name="accountTable">对应的台账表</param>
        /// <param name="taskTable">对应的任务表</param>
        /// <param name="feedBackTable">对应的反馈表</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeMaintenanceFeedback(FeedbackData data, string bizName, string accountTable, string taskTable, string feedBackTable,string taskCode,string carePersonID,
            out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            //种种迹象表明M/Service中有Bug，一个为null的全局静态变量的构造函数并没有执行，导致后面的使用它的类报静态构造函数的异常。
            //这里插一行没用的语句触发了这个静态构造函数，后面就不异常了。SaveTableDataInfo为随机选择的。
            Logger.Append(DateTime.Now, "触发了", "SaveTableDataInfo", 1.0, "触发了", "", DBTool.GetClientIP());

            // Only these five feedback tables get the coordinate check. Feedback for every other
            // table is accepted immediately with status "0000".
            if (feedBackTable == "阀井反馈表" ||
             feedBackTable == "调压设备养护反馈表" ||
             feedBackTable == "波纹补偿器养护反馈表" ||
             feedBackTable == "水井养护反馈表" ||
             feedBackTable == "桥管养护反馈表")
            {
                string fkzdStr = "";
                // If the 反馈坐标 field appears more than once, the last value wins.
                foreach (TableValue item in data.DataParam.flowNodeMeta.Values)
                {
                    if (item.FieldName == "反馈坐标")
                        fkzdStr = item.FieldValue;
                }
                if (fkzdStr == "")
                {
                    statusCode = "EX1001";
                    errMsg = "请获取反馈坐标!";
                    return false;
                }

                //校验反馈坐标范围
                var dsbzdt = DataBaseHelper.ExecuteDataTable("select t.坐标位置  from " + QuoteName(accountTable) + " t left join " + QuoteName(taskTable) + " t1 on t.ID = t1.计划ID where t1.任务编号 = '"+EscapeSql(taskCode)+"'",out errMsg);
                // Only the first matching row is used. An empty result is treated the same as a
                // database error.
                if (!string.IsNullOrWhiteSpace(errMsg) || dsbzdt.Rows.Count <= 0)
                {
                    statusCode = "EX1001";
                    errMsg = "获取设备坐标位置失败:"+errMsg;
                    return false;
                }
                var dsbzb = DBTool.ToString(dsbzdt.Rows[0]["坐标位置"]);
                if (string.IsNullOrWhiteSpace(dsbzb))
                {
                    statusCode = "EX1001";
                    errMsg = "设备坐标不能为null或空白字符串！";
                    return false;
                }
                // Both coordinates are read as "x,y" strings split on the comma. The difference is
                // device minus feedback for each axis.
                var x = DBTool.ToDouble(dsbzb.Split(',')[0]) - DBTool.ToDouble(fkzdStr.Split(',')[0]);
                var y = DBTool.ToDouble(dsbzb.Split(',')[1]) - DBTool.ToDouble(fkzdStr.Split(',')[1]);

                // This is the straight-line distance in the stored coordinate units, and anything
                // strictly over 50 is rejected. For example, device "100,200" and feedback
                // "130,240" give dx = -30 and dy = -40, a distance of 50, which passes.
                if (Math.Sqrt(x*x + y*y) > 50)
                {
                    statusCode = "EX1001";
                    errMsg = "请在50米范围内反馈！";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 插入数据之后的数据
        /// </summary>
        /// <param name="tableName">插入数据的表名</param>
        /// <param name="id">ID</param>
        /// <param name="nodeMeta">表单的内容</param>
        /// <param name="eventTableName">事件主表的名称</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="operUid">操作人ID</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误描述</param>
        /// <returns></returns>
        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid,
            out string statusCode, out string errMsg)
        {
            // The two table branches below are independent; any other table name returns true
            // untouched.
            statusCode = "0000";
            errMsg = "";
            if (tableName =="第三方施工监管表" )
            {

                //更改工单最新反馈时间

                string workCode = null;
                string uploadTime = null;
                foreach (TableValue item in nodeMeta.Values)
                {
                    // The scan stops on the iteration after both fields have been found. Until
                    // then, a repeated field name overwrites the earlier value.
                    if(workCode!= null && uploadTime!= null)
                    {
                        break;
                    }
                    if (item.FieldName == "上报时间")
                    {
                        uploadTime = item.FieldValue;
                    }
                    if (item.FieldName == "工单编号")
                    {
                        workCode = item.FieldValue;
                    }
                }
                // The work-order timestamp is updated only when a work-order number was submitted.
                if (!string.IsNullOrWhiteSpace(workCode))
                {
                    string workFlowTableName = "工单流程状态表";
                    //查询字段是否存在
                    if (!DataBaseHelper.ExistColumn(workFlowTableName, "最新反馈时间", out errMsg))
                    {
                        DataBaseHelper.ExecuteNonQuery(string.Format("ALTER TABLE {0} ADD 最新反馈时间 DATETIME", workFlowTableName), out errMsg);
                    }
                    // This stores the database server's current time, not the submitted 上报时间. The
                    // row must match both the work order and the event code.
                    DataBaseHelper.ExecuteNonQuery(string.Format(@"UPDATE 工单流程状态表 SET 最新反馈时间=GETDATE() WHERE 工单编号='{0}' AND 事件编号='{1}'", EscapeSql(workCode), EscapeSql(eventCode)), out errMsg);
                }
                // Without a submitted report time there is nothing to copy to the event table, so
                // the insert is accepted as is.
                if (string.IsNullOrWhiteSpace(uploadTime))
                {
                    return true;
                }

                // The event's 更新时间 is set to the submitted string. Zero rows updated counts as
                // failure ("1001") as much as a database error does.
                if (DataBaseHelper.ExecuteNonQuery("update " + QuoteName(eventTableName) + " set 更新时间 = '" + EscapeSql(uploadTime) + "' where 事件编号 = '" + EscapeSql(eventCode) + "'", out errMsg) <= 0 || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "更新" + eventTableName + "更新时间失败！";
                    return false;
                }
            }
            if (tableName.Equals("第三方施工分级管理"))
            {
                string str_zydj = "";
                for (int i = 0; i < nodeMeta .Values.Count; i++)
                {
                    // The first 重要程度 field wins. If none is present, an empty string is written.
                    if (nodeMeta.Values[i].FieldName.Equals("重要程度"))
                    {
                        str_zydj = nodeMeta.Values[i].FieldValue;
                        break;
                    }
                }
                //同步重要程度
                if (DataBaseHelper.ExecuteNonQuery(@"update 第三方施工事件表  set 重要程度='" + EscapeSql(str_zydj) + "'  where 事件编号=(select 事件编号 from 工单流程状态表 status \r\n                                       left join 第三方施工分级管理 manage on manage.工单编号=status.工单编号\r\n                                       where manage.ID='" + EscapeSql(id) + "')", out errMsg) < 0 || errMsg != "")
                {
                    errMsg = "同步重要程度错误：" + errMsg;
                    statusCode = "1007";
                    return false;
                }
            }

            return true;
        }

        public override bool BeforeCreate(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            // The duplicate-dispatch check applies only to events whose configuration row has 是否发起
            // = '0'. A configured ID greater than 0 selects this path, and events without such a
            // row are created freely.
            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID  FROM 工单事件配置表 where 事件名称 = '"+EscapeSql(param.caseInfo.EventName)+"' and 是否发起 = '0'")) > 0)
            {
                string eventCode = param.caseInfo.EventCode;
                string eventMainTable = param.caseInfo.EventMainTable;
                //只有当事件状态为“待处理”才允许派单，否则就判断为事件已经派发过（用字符串变量的级联替换，避免格式化字符串的差错）
                string sql = @"select [事件状态] from {0} where [事件编号]='{1}'";
                sql = string.Format(sql, QuoteName(eventMainTable), EscapeSql(eventCode));
                string eventState = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg));
                // A blank state, including no matching event row, lets creation continue. Only a
                // non-blank state other than '待处理' blocks it.
                if (!string.IsNullOrWhiteSpace(eventState) && eventState != "待处理")
                {
                    errMsg = "事件已派发，不能重复派发:" + eventState;
                    Logger.Append(DateTime.Now, "BeforeCreate", "CityServer.MELREDEX", 1.0, "tip", "事件已派发，不能重复派发,eventState:"+eventState+",EventTable:"+ eventMainTable + ",EventCode:"+eventCode+",sql:"+sql, DBTool.GetClientIP());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 为经返工后的审核环节生成副案件
        /// </summary>
        /// <param name="param"></param>
        public override void AfterHandback(CaseInfo param)
        {
            // This runs only for a handback into the 完工审核 node of the 第三方施工流程 flow.
            if (param.FlowName == "第三方施工流程" && param.NodeName == "完工审核")
            {
                DataTable dt;
                //根据案件编号查找承办信息记录表
                dt = DataBaseHelper.ExecuteDataTable("select * from [FLOWDOINGCASE] " +
                                          "where 案件编号='" + EscapeSql(param.CaseNo) + "'");
                // Each lookup below returns silently when it finds nothing, so no parallel
                // handlers means no new records.
                if (dt == null || dt.Rows.Count == 0)
                    return;
                DataRow adr = dt.Rows[0];
                int id0 = DBTool.ToInt(adr["ID0"]);
                int mastID = DBTool.ToInt(adr["承办人ID"]);
                string actName = DBTool.ToString(adr["活动名称"]);
                string prevNode = DBTool.ToString(adr["前活动"]);
                string prevMast = DBTool.ToString(adr["前承办人"]);

                //退-查找【当前承办人】原先所承办的活动有并行承办【其他人员】
                DataTable obtdt = DataBaseHelper.ExecuteDataTable(string.Format(@"select distinct 承办人ID from [LANDFLOWGLOB] 
                                         where [案件编号]='{0}'
                                         and [活动ID]= (select 活动ID from [LANDFLOWGLOB] where ID0={1})
                                         and [承办人ID]<>{2}", EscapeSql(param.CaseNo), id0, mastID));
                if (obtdt == null || obtdt.Rows.Count == 0)
                    return;

                //退-查找预处理表以便获取预处理表中的相关信息字段
                DataTable ppdt = DataBaseHelper.ExecuteDataTable(string.Format("select * from LANDFLOWGLOB where ID0={0}", id0));
                if (ppdt == null || ppdt.Rows.Count == 0)
                    return;
                DataRow pdr = ppdt.Rows[0];
                string cjmc = DBTool.ToString(pdr["案件名称"]);
                int lcId = DBTool.ToInt(pdr["流程ID"]);
                int hdId = DBTool.ToInt(pdr["活动ID"]);
                string cbsj = DBTool.ToString(pdr["承办时间"]);
                int presetp = DBTool.ToInt(pdr["PRESTEP"]);


                using (System.Data.SqlClient.SqlConnection sqlCon = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    sqlCon.Open();
                    System.Data.IDbCommand cmd = sqlCon.CreateCommand();
                    cmd.Connection = sqlCon;
                    // All inserts for all handlers share one transaction, so either every copy is
                    // written or none is.
                    System.Data.IDbTransaction isThan = sqlCon.BeginTransaction();
                    cmd.Transaction = isThan;
                    try
                    {
                        for (int m = 0; m < obtdt.Rows.Count; m++)
                        {
                            DataRow dr = obtdt.Rows[m];
                            int cbrId = DBTool.ToInt(dr["承办人ID"]);
                            string cbr = WorkFlowSupport.GetUserNameByID(cbrId);

                            //退-先写入预处理表
                            string sql4 = "update SYSSEQUENCETBL set CURRENTVALUE=CURRENTVALUE+1 where [TBLNAME]='LANDFLOWGLOB'";
                            cmd.CommandText = sql4;
                            cmd.ExecuteNonQuery();
                            string sql5 = "select [CURRENTVALUE] from [SYSSEQUENCETBL] where [TBLNAME]='LANDFLOWGLOB'";
                            cmd.CommandText = sql5;
                            int id5 = DBTool.ToInt(cmd.ExecuteScalar());
                            // The copy reuses the original case name, flow, activity, handling
                            // time and PRESTEP but assigns it to handler cbrId. 历史标志 0 and 现状标志 1
                            // appear to mark it as a live record.
                            string sql0 = string.Format(@"insert into [LANDFLOWGLOB](ID0,[案件编号],[案件名称],[流程ID],[活动ID],[承办人ID]
                                         ,[承办时间],[历史标志],[现状标志], 案件状态, 主承办人,[PRESTEP],[STATES]
                                         ,[督办ID],[移交方向],分组ID,时限,[PRESET_HOUR])
                                         values({0},'{1}','{2}',{3},{4},{5},'{6}',0,1,'正常','0',{7},0,0,-1,0,0,0)"
                                                , id5, EscapeSql(param.CaseNo), EscapeSql(cjmc), lcId, hdId, cbrId, EscapeSql(cbsj),presetp);
                            //退-然后写入主表（如果没找到并行承办人则不会写任何文件）
                            cmd.CommandText = sql0;
                            cmd.ExecuteNonQuery();

                            //退-写入承办信息记录表
                            string sql = string.Format(@"insert into [FLOWDOINGCASE]
                                          (ID0,[案件编号],[案件名称],[流程名称],[流程ID],[活动名称],[活动ID],[承办人],[承办人ID],[承办时间],延迟时间,备注,案件状态,前活动,前承办人,移交方向,活动时限,剩余时限 )
                                          values({0},'{1}','{2}','{3}',{4},'{5}',{6},'{7}',{8},'{9}','0','','正常','{10}','{11}',-1,0,0)", id5, 
                                          EscapeSql(param.CaseNo), EscapeSql(cjmc), EscapeSql(param.FlowName), lcId, EscapeSql(actName), hdId, EscapeSql(cbr), cbrId, EscapeSql(cbsj), EscapeSql(prevNode), EscapeSql(prevMast));
                            cmd.CommandText = sql;
                            cmd.ExecuteNonQuery();
                        }
                        isThan.Commit();
                    }
                    catch (Exception ex)
                    {
                        // On any exception the error is logged and everything is rolled back.
                        // Nothing is rethrown, so the engine is not told the copies were not made.
                        Logger.Append("ExecuteTransation", "CityServer.Lawer", 0, "error", ex.Message, DBTool.GetClientIP());
                        isThan.Rollback();
                    }
                }
            }
        }

        /// <summary>
        /// 上报事件完成后进行扩展
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventMainTable">事件主表</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误描述</param>
        /// <returns>是否继续执行，如果是false，系统直接返回，既不执行以后的方法。</returns>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            // continueExe is never changed, so every return from this method returns true.
            bool continueExe = true;
            statusCode = "0000";
            errMsg = "";


            // Only hazard reports from maintenance mark a device abnormal. The event row is
            // located with a LIKE match on the event code, and its first row is used.
            if (eventName == "养护隐患上报")
            {
                DataRow eventData = DataBaseHelper.ExecuteDataTable("select * from " + QuoteName(eventMainTable) + " where 事件编号 like '%"+EscapeSql(eventCode)+"%'").Rows[0];
                string workCode = DBTool.ToString(eventData["任务编号"]);
                string gisNumber = DBTool.ToString(eventData["GIS编号"]);
                string bizName = DBTool.ToString(eventData["业务名称"]);
                string gisLayer = DBTool.ToString(eventData["GIS图层"]);
                // A report missing its task code, GIS number, business name or layer leaves the
                // ledger untouched.
                if (string.IsNullOrWhiteSpace(workCode) || string.IsNullOrWhiteSpace(gisNumber) || string.IsNullOrWhiteSpace(bizName) || string.IsNullOrWhiteSpace(gisLayer))
                {
                    return continueExe;
                }
                // The ledger table name comes from the maintenance configuration, matched by LIKE
                // on the business name and limited to the first row.
                string accountTable = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 设备台账表 from 设备养护配置表 where 业务名称 like '%"+EscapeSql(bizName)+"%'"));
                if (string.IsNullOrWhiteSpace(accountTable))
                {
                    return continueExe;
                }

                // The 设备状态 column is added as varchar(50) if the ledger lacks it, so the update
                // below has a column to write.
                if(!DataBaseHelper.ExistColumn(accountTable, "设备状态", out errMsg))
                {
                    DataBaseHelper.InsertColumn(new string[] { accountTable }, new string[] { "设备状态" }, new string[] { "varchar(50)" }, out errMsg);
                }
                
                // Every ledger row matching both the GIS number and the layer is marked '异常'.
                DataBaseHelper.ExecuteNonQuery("update  "+ QuoteName(accountTable) + " set 设备状态 = '异常' where GIS编号 = '" + EscapeSql(gisNumber) + "' and  GIS图层 = '" + EscapeSql(gisLayer) + "'");
            }

            return continueExe;
        }

        /// <summary>
        /// 案件完成后置
        /// </summary>
        /// <param name="param">参数</param>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            string eventName = param.caseInfo.EventName;
            string eventCode = param.caseInfo.EventCode;
            string eventMainTable = param.caseInfo.EventMainTable;
            string flowName = param.caseInfo.FlowName;

            string msg = "";

            // This reverses the '异常' mark set in AfterEventReport for the same device.
            if (eventName == "养护隐患上报")
            {
                DataRow eventData = DataBaseHelper.ExecuteDataTable("select * from " + QuoteName(eventMainTable) + " where 事件编号 like '%" + EscapeSql(eventCode) + "%'").Rows[0];
                string workCode = DBTool.ToString(eventData["任务编号"]);
                string gisNumber = DBTool.ToString(eventData["GIS编号"]);
                string bizName = DBTool.ToString(eventData["业务名称"]);
                string gisLayer = DBTool.ToString(eventData["GIS图层"]);
                if (!string.IsNullOrWhiteSpace(workCode) && !string.IsNullOrWhiteSpace(gisNumber) && !string.IsNullOrWhiteSpace(bizName) && !string.IsNullOrWhiteSpace(gisLayer))
                {
                    // While any event for this GIS number is still '处理中' or '待处理', the device
                    // stays abnormal. This check matches on GIS编号 only, not on layer.
                    if (DataBaseHelper.GetRecordCount("select * from " + QuoteName(eventMainTable) + " where GIS编号 = '" + EscapeSql(gisNumber) + "'and (事件状态 = '处理中' or 事件状态 = '待处理')",out msg) > 0)
                    {
                        return;
                    }

                    // Unlike AfterEventReport, the business name is matched exactly here, not with
                    // LIKE.
                    string accountTable = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 设备台账表 from 设备养护配置表 where 业务名称 = '" + EscapeSql(bizName)+"'"));
                    if (!string.IsNullOrWhiteSpace(accountTable))
                    {
                        if (!DataBaseHelper.ExistColumn(accountTable, "设备状态", out msg))
                        {
                            DataBaseHelper.InsertColumn(new string[] { accountTable }, new string[] { "设备状态" }, new string[] { "varchar(50)" }, out msg);
                        }

                        DataBaseHelper.ExecuteNonQuery("update " + QuoteName(accountTable) + " set 设备状态 = '正常' where GIS编号 = '" + EscapeSql(gisNumber) + "' and  GIS图层 = '" + EscapeSql(gisLayer) + "'");
                    }
                }
            }

            // The valve part runs independently of the hazard part above. The flow name decides
            // which report table holds the work order's target valve state.
            if (flowName== "阀门调度指令流程" || flowName == "阀门启闭申请流程")
            {
                string reportTable = flowName == "阀门调度指令流程" ? "阀门调度指令报表" : "阀门启闭申请报表";
                DataTable caseInfoDt = DataBaseHelper.ExecuteDataTable("select * from " + reportTable + " where 工单编号 = '" + EscapeSql(param.caseInfo.CaseNo) + "'");
                if (caseInfoDt == null || caseInfoDt.Rows.Count < 1)
                {
                    return;
                }
                string mapServerName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
                MapServiceInfo mapService = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                DataRow drInfo = caseInfoDt.Rows[0];
                string layerName = DBTool.ToString(drInfo["GIS图层"]);
                string gisNumber = DBTool.ToString(drInfo["GIS编号"]);
                string valveState = DBTool.ToString(drInfo["目标开关状态"]);
                // Without a target state there is nothing to display, so the map is left
                // unchanged.
                if (string.IsNullOrWhiteSpace(valveState))
                {
                    return;
                }

                // The target state is looked up in the 阀门颜色对应关系 data dictionary to get the numeric
                // colour code for the map feature.
                int colorCode = DBTool.ToInt(WorkFlowSupport.getNodeFromDataDic(valveState, "阀门颜色对应关系").NODEVALUE);
                
                // The map layer is found by name among the layers of the service named in the
                // MapServerName app setting.
                LayerInfo layer = mapService.layers.Find(item => item.name == layerName);
                //修改颜色
                Edit mapServiceEdit = new Edit();
                // The feature's colour is recoloured first, then its 开关状态 attribute is set to the
                // target state.
                mapServiceEdit.EditLayerColor(mapServerName, layer.id, gisNumber, colorCode);
                mapServiceEdit._Edit2(mapServerName, layer.id.ToString(), gisNumber, false, false, "", "", 1, "开关状态", valveState, "");
            }

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Each single quote is doubled, so a'b becomes a''b. A null input returns null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将表名作为SQL标识符引用
        /// </summary>
        private static string QuoteName(string name)
        {
            // A null name returns null, so the concatenated SQL gets an empty table name.
            if (name == null)
                return null;
            string trimmed = name.Trim();
            // One existing pair of brackets is removed and its escaped "]]" is undone first, so
            // the result is not wrapped twice. For example, "[事件表]" and "事件表" both give "[事件表]".
            if (trimmed.Length > 1 && trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                trimmed = trimmed.Substring(1, trimmed.Length - 2).Replace("]]", "]");
            // Any remaining "]" is doubled before bracketing, so "a]b" gives "[a]]b]".
            return "[" + trimmed.Replace("]", "]]") + "]";
        }
    }

}
