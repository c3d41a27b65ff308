/*
 * Reads and updates rows in the pipeline-project, household-meter and workflow tables by building
 * SQL text and running it through DatabaseHelper.Instance. Every value placed inside quotes first
 * goes through EscapeSql, and the one variable table name in a MERGE goes through QuoteIdentifier.
 * The list queries build a base SELECT and append filters. They take the total count before
 * wrapping the text for paging, then map each DataRow into a model and report success or failure
 * through the statusCode and errMsg out parameters. SyncEventInfo is the entry point for event
 * synchronisation and needs SyncEventMainTable to succeed before SyncOtherTable runs. Each of
 * those two opens the default connection and runs its statements inside its own transaction.
 */
using CityWorkFlow;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.ServiceModel;
using TelnoDex;

namespace PelraRel
{
    public partial class ProjectManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps a value inside its SQL literal: "a'b" becomes
            // "a''b". Null comes back as null, and string interpolation then inserts nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 以方括号包裹SQL标识符
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string QuoteIdentifier(string name)
        {
            // Closing brackets are doubled so the name stays one bracketed identifier: "a]b"
            // becomes "[a]]b]". Null becomes "[]".
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        #region 保证金退还
        /// <summary>
        /// 获取保证金退还信息
        /// </summary>
        /// <param name="pageSize">页码大小</param>
        /// <param name="pageNum">页数</param>
        /// <param name="confirmCondition">查询条件</param>
        /// <param name="totalNum">返回数据总数</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="statusCode">状态编码</param>
        /// <returns></returns>
        public List<QualityGuaranteeDepositModel> GetRefundOfDeposit(int pageSize, int pageNum, string sortFields, string direction, 
            string quickIndex, string dateFrom, string dateTo, string confirmCondition, string expireType, out int totalNum, out string statusCode, 
            out string errMsg, out int expireTotalNum)
        {
            // The out values start as success ("0000", empty message, zero counts) and change only
            // on the failure path.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            expireTotalNum = 0;
            List<QualityGuaranteeDepositModel> results = new List<QualityGuaranteeDepositModel>();

            // Self-built and tendered projects are stacked with UNION ALL into one derived table
            // T, so that all later filters can refer to T.column. The trailing "where 1=1" lets
            // each optional filter begin with " and".
            string sql = @"select * from (
                            select t2.ID,t1.工程地址,t1.工程来源,t1.工程名称,t1.工单编号,t1.立项日期,t2.农民工保证金金额,t2.农民工保证金退回确认 from  [管道自建立项事件] t1
                                ,管道自建施工前准备 t2
                                where t1.工单编号 = t2.工单编号
                            union all               
                            select t2.ID,t1.工程地址,t1.工程来源,t1.工程名称,t1.工单编号,t1.立项日期,t2.农民工保证金金额,t2.农民工保证金退回确认 from  [管道招标立项事件] t1
                                ,管道招标施工前准备 t2
                                where t1.工单编号 = t2.工单编号) T where 1=1 ";

            // Both date bounds are inclusive and are compared as text literals against 立项日期.
            // Either bound may be given alone.
            if (!String.IsNullOrWhiteSpace(dateFrom))
            {
                sql += $" and T.立项日期>='{EscapeSql(dateFrom)}'";
            }

            if (!String.IsNullOrWhiteSpace(dateTo))
            {
                sql += $" and T.立项日期<='{EscapeSql(dateTo)}'";
            }

            // The quick search matches the text as a substring of either the work-order number or
            // the project name.
            if (!String.IsNullOrWhiteSpace(quickIndex))
            {
                sql += $" and (T.工单编号 like '%{EscapeSql(quickIndex)}%' or T.工程名称 like '%{EscapeSql(quickIndex)}%')";
            }

            if (!String.IsNullOrWhiteSpace(expireType))
            {
                sql += $" and T.工程来源 = '{EscapeSql(expireType)}'";
            }

            // "未确认" treats NULL, an empty string and the literal 未确认 alike as unconfirmed. "全部"
            // and any unknown value add no filter.
            switch (confirmCondition)
            {
                case "全部":
                    break;
                case "未确认":
                    sql += $" and (T.农民工保证金退回确认 is null or T.农民工保证金退回确认='' or T.农民工保证金退回确认='未确认') ";
                    break;
                case "确认":
                    sql += $" and T.农民工保证金退回确认='确认'";
                    break;
                default:
                    break;
            }

            //获取总数据条数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            #region 分页
            // Paging applies only when the size, the page and a sort field are all given.
            // Otherwise every matching row is returned. For pageSize 20 and pageNum 3 the bounds
            // passed on are 41 and 61.
            if (pageSize > 0 && pageNum > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * pageNum + 1;
                // The count has already been taken on the unpaged text, so totalNum holds all
                // matches, not just the rows on this page.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }
            #endregion

            // Any non-empty errMsg, including one left by GetRecordCount if the query call does
            // not reset it, turns the result into null with status 1004.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in dt.Rows)
            {
                QualityGuaranteeDepositModel model = new QualityGuaranteeDepositModel();
                model.ID = row["ID"] == DBNull.Value ? 0 : Convert.ToInt32(row["ID"]);
                model.工程地址 = row["工程地址"].ToString();
                model.工程来源 = row["工程来源"].ToString();
                model.工程名称 = row["工程名称"].ToString();
                model.工程编号 = row["工单编号"].ToString();
                // The approval date is reduced to yyyy-MM-dd text.
                model.立项日期 = DBTool.ToDateString(row["立项日期"], "yyyy-MM-dd");
                // A database NULL is shown as 未确认. An empty string is kept as it is in this field.
                model.农民工保证金退回确认 = row["农民工保证金退回确认"] == DBNull.Value ? "未确认" : row["农民工保证金退回确认"].ToString();
                model.质保金金额 = row["农民工保证金金额"] == DBNull.Value ? 0d : Convert.ToDouble(row["农民工保证金金额"]);
                // DBNull.ToString() gives "", so both NULL and empty confirmation values become
                // 未确认 here. That makes 处理类型 the normalised state used for counting below.
                model.处理类型 = row["农民工保证金退回确认"].ToString().Equals("") ? "未确认" : row["农民工保证金退回确认"].ToString();
                results.Add(model);
            }

            // expireTotalNum counts unconfirmed rows among those returned. With paging on, that
            // means only the current page.
            for (int i = 0; i < results.Count; i++)
            {
                if(results[i].处理类型 == "未确认")
                {
                    expireTotalNum = expireTotalNum + 1;
                }
            } 

            return results;
        }
        #endregion

        /// <summary>
        /// 质保金处理确认
        /// </summary>
        /// <param name="type"></param>
        /// <param name="model"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int ConfirmInfo(QualityGuaranteeDepositModel model, string type, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string Table = string.Empty;
            // The table is chosen from the project source: 招标工程 uses the tendered preparation
            // table and 自建工程 uses the self-built one.
            if (model.工程来源 == "招标工程")
                Table = "管道招标施工前准备";
            else if (model.工程来源 == "自建工程")
                Table = "管道自建施工前准备";
            string strName = string.Empty;
            // "SG" selects the construction quality deposit flag. Any other type, null included,
            // selects the road-repair deposit flag.
            if (type == "SG")
            {
                strName = "施工质量保证金退回确认";
            }
            else
            {
                strName = "道路修复质量保证金退回确认";
            }
            //生成sql
            string strSql = "update {0} set {1}='确认' where 工单编号='{2}' ";
            // The table and column names are inserted unquoted from the fixed choices above. Only
            // the work-order number is escaped.
            strSql = string.Format(strSql, Table, strName, EscapeSql(model.工程编号));
            //执行sql
            int count = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref errMsg);
            // Zero affected rows also counts as failure, so an unknown work-order number reports
            // status 1004. The row count is returned either way.
            if (count <= 0 || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：确认失败";
                return count;
            }
            return count;
        } 

        /// <summary>
        /// 农民工保证金处理确认
        /// </summary>
        /// <param name="model"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int RefundOfDepositConfirmInfo(QualityGuaranteeDepositModel model, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string Table = string.Empty;
            // Table selection follows the same source mapping as ConfirmInfo.
            if (model.工程来源 == "招标工程")            //招标工程
            {
                Table = "管道招标施工前准备";
            }
            else if (model.工程来源 == "自建工程")            //自建工程
            {
                Table = "管道自建施工前准备";
            }

            // Only the migrant-worker deposit refund flag is set here, keyed by the model's 工程编号,
            // which holds the work-order number.
            string strSql = "update {0} set 农民工保证金退回确认='确认' where 工单编号='{1}' ";
            strSql = string.Format(strSql, Table, EscapeSql(model.工程编号));
            int count = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref errMsg);
            // As in ConfirmInfo, no matching row is reported as failure with status 1004.
            if (count <= 0 || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "确认失败";
                return count;
            }
            return count;
        }


        #region 质保金到期提醒
        /// <summary>
        /// 质保金到期提醒
        /// </summary>
        /// <param name="time"></param>
        /// <param name="state"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<QualityGuaranteeDepositModel> GetQualityGuaranteeDepositNoPaging(string time, string state, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<QualityGuaranteeDepositModel> results = new List<QualityGuaranteeDepositModel>();
            // The RIGHT JOIN keeps every settlement row even when no project row matches, and
            // UNION drops rows that are exact duplicates across the two halves. The filter keeps
            // deposits due on or before the given time whose confirmation differs from the given
            // state.
            string strSql = @"select * from (select t1.*,t2.质保金,t2.质保金到期日期,t2.保质金到期确认 from  [管道招标立项事件] t1
                                  right join 管道招标结算 t2
                                  on t1.工单编号 = t2.工单编号
                                  union
                                  select t1.*,t3.质保金,t3.质保金到期日期,t3.保质金到期确认 from  [管道自建立项事件] t1
                                  right join 管道自建结算 t3
                                  on t1.工单编号 = t3.工单编号) T where 1=1  and T.质保金到期日期<='{0}' and 保质金到期确认<> '{1}' ";
            strSql = string.Format(strSql, EscapeSql(time), EscapeSql(state));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // Unlike GetRefundOfDeposit, this returns the empty list rather than null on failure.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取信息失败";
                return results;
            }
            foreach (DataRow row in dt.Rows)
            {
                QualityGuaranteeDepositModel model = new QualityGuaranteeDepositModel();
                model.ID = row["ID"] == DBNull.Value ? 0 : Convert.ToInt32(row["ID"]);
                model.工程地址 = row["工程地址"].ToString();
                model.工程来源 = row["工程来源"].ToString();
                model.工程名称 = row["工程名称"].ToString();
                model.工程编号 = row["工单编号"].ToString();
                // The approval and due dates are passed through as raw ToString() text, not
                // formatted.
                model.立项日期 = row["立项日期"].ToString();
                model.质保金到期日期 = row["质保金到期日期"].ToString();
                // A NULL expiry confirmation is shown as 未确认.
                model.保质金到期确认 = row["保质金到期确认"] == DBNull.Value ? "未确认" : row["保质金到期确认"].ToString();
                model.质保金金额 = row["质保金"] == DBNull.Value ? 0d : Convert.ToDouble(row["质保金"]);
                results.Add(model);
            }
            return results;
        }
        #endregion

        #region 获取流程表支出类别下拉框
        /// <summary>
        /// 获取流程表支出类别下拉框
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static List<string> GetPaymentTypes(out string statusCode, out string errMsg)
        {
            // The list is created outside the try so that the catch can still return it.
            List<string> paymentTypes = new List<string>();
            try
            {
                errMsg = "";
                // GROUP BY returns each non-null, non-empty expense category once.
                string strSql = "SELECT [支出类别] FROM [管道工程支出管理信息表] WHERE [支出类别] IS NOT NULL AND [支出类别] != '' GROUP BY [支出类别] ";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
                // A reported database error is turned into an exception so that one catch block
                // sets status "0001" and the message.
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception(errMsg);
                }
                foreach (DataRow row in dt.Rows)
                {
                    paymentTypes.Add(DBTool.ToString(row["支出类别"]));
                }

                statusCode = "0000";
                errMsg = "";
                return paymentTypes;
            }
            catch (Exception e)
            {
                statusCode = "0001";
                errMsg = e.Message;
                return paymentTypes;
            }
        }
        #endregion
    

        /// <summary>
        /// 事件信息同步
        /// 同步主流程的所有子过程信息到事件表
        /// </summary>
        /// <param name="param">流程提交参数</param>
        /// <returns></returns>
        public static bool SyncEventMainTable(FlowInfoPostParam param)
        {
            // The flow name is resolved to its configured business tables as one comma-joined
            // string. No configured table counts as failure.
            string bizTables = FetchTableNames(param.caseInfo.FlowName);
            if (string.IsNullOrWhiteSpace(bizTables))
                return false;
            //添加所有表的完整字段
            List<FieldSchema> allFields = AddAllSyncFields(bizTables);
            // Having no fields marked for syncing is treated as success and opens no connection.
            if (allFields == null || allFields.Count == 0)
            {
                return true;
            }
            // The command and the transaction share one connection, and the command must be
            // enlisted before it runs.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            var trans = conn.BeginTransaction();
            cmd.Transaction = trans;
            try
            {
                // FlowConfigOper.SyncToEventData builds the whole statement from the field list
                // and the submitted flow values. An empty result skips execution but still commits
                // and returns true.
                cmd.CommandText = FlowConfigOper.SyncToEventData(allFields, param);
                if (!string.IsNullOrEmpty(cmd.CommandText))
                    cmd.ExecuteNonQuery();
                //提交
                trans.Commit();
                return true;
            }
            catch (Exception)
            {
                // Any exception rolls back the transaction, closes the connection and returns
                // false, so the caller sees only a flag and no message.
                trans.Rollback();
                conn.Close();
                return false;
            }
        }
        /// <summary>
        /// 获取同步时比较的键
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static string GetSyncKey(string tableName)
        {
            // Only GIS更新工单表 is keyed by its project number column. Every other table matches on
            // 工单编号.
            if ("GIS更新工单表" == tableName)
                return "工程编号";

            return "工单编号";
        }
        /// <summary>
        /// 同步到其他附表
        /// criteria是死的就是工单编号
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static bool SyncOtherTable(FlowInfoPostParam param)
        {
            // Each submitted field value is a candidate for copying into the other tables that
            // allNeedSyncDic lists for that field name.
            var eptValues = param.flowNodeMeta.Values;
            if (eptValues == null || eptValues.Count == 0)
            {
                return true;
            }
            //需要同步信息
            List<string> sqls = new List<string>();
            foreach (var eachEptValue in eptValues)
            {
                string fieldName = eachEptValue.FieldName;
                string fieldValue = eachEptValue.FieldValue;
                // Fields with no entry in allNeedSyncDic are skipped, as are entries with a null
                // or empty table list.
                if (!allNeedSyncDic.ContainsKey(fieldName))
                {
                    continue;
                }
                //根据业务表查找所有附表
                var outTable = allNeedSyncDic[fieldName];
                if (outTable == null || outTable.Count == 0)
                    continue;
                //填充完整
                foreach (string eachTable in outTable)
                {
                    // One UPDATE is built per target table. The key column comes from GetSyncKey
                    // and is matched against the case number, so a field mapped to three tables
                    // yields three statements.
                    string syncKey = GetSyncKey(eachTable);
                    sqls.Add(
                            string.Format("update {0} set {1}='{2}' where {3}='{4}'", eachTable, fieldName, EscapeSql(fieldValue), syncKey, EscapeSql(param.caseInfo.CaseNo)));
                }
            }
            //没有要同步的信息
            if (sqls.Count == 0)
            {
                return true;
            }

            // All the UPDATEs run in one transaction, so a failure in any one rolls back the ones
            // already run.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            var trans = conn.BeginTransaction();
            cmd.Transaction = trans;
            try
            {
                foreach (var eachSql in sqls)
                {
                    if (string.IsNullOrWhiteSpace(eachSql))
                    {
                        continue;
                    }
                    cmd.CommandText = eachSql;
                    cmd.ExecuteNonQuery();
                }
                //提交
                trans.Commit();
                return true;
            }
            catch (Exception)
            {
                trans.Rollback();
                conn.Close();
                return false;
            }
        }



        /// <summary>
        /// 同步事件信息
        /// </summary>
        /// <param name="param"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public static void SyncEventInfo(FlowInfoPostParam param, out int statusCode, out string errMsg)
        {
            // The out values start in a failed state (-200) and become 200 with an empty message
            // only after both steps succeed.
            statusCode = -200;
            errMsg = "同步事件信息错误";
            // The main event table is synced first. If it fails, the other tables are not touched.
            bool bFlag = SyncEventMainTable(param);
            if (!bFlag)
            {
                errMsg = "同步事件主表失败";
                return;
            }
            bFlag = SyncOtherTable(param);
            if (!bFlag)
            {
                errMsg = "同步其他表失败";
                return;
            }
            statusCode = 200;
            errMsg = "";
        }

        /// <summary>
        /// 根据流程名解析对应的所有表名
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        private static string FetchTableNames(string flowName)
        {
            List<string> lst = new List<string>();
            // Every table configured for the flow in the node configuration table is collected.
            string sqlstr = @"select [表名] from [工单流程节点配置表] where [流程名称]='{0}'";
            sqlstr = string.Format(sqlstr, EscapeSql(flowName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlstr);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }
            foreach (DataRow row in dt.Rows)
            {
                lst.Add(DBTool.ToString(row["表名"]));
            }
            // Returns the names joined with commas, which AddAllSyncFields splits again. It
            // returns "" when the query yields no rows or a null table.
            return string.Join(",", lst);
        }
        /// <summary>
        /// 添加所有表的完整字段
        /// </summary>
        /// <param name="bizTable"></param>
        /// <returns></returns>
        private static List<FieldSchema> AddAllSyncFields(string bizTable)
        {
            List<string> lstTemp = new List<string>();
            List<FieldSchema> lstSchemas = new List<FieldSchema>();
            string sql = @"SELECT * FROM [工单表字段配置表] 
                            WHERE {0} AND [同步到事件]=1";
            // Each table name becomes a [表名]='…' condition joined with OR, and only rows flagged
            // 同步到事件=1 are kept. For "A,B" the condition is [表名]='A' or [表名]='B'.
            string[] arrTableNames = bizTable.Split(',');
            List<string> lstConds = new List<string>();
            foreach (string eachName in arrTableNames)
            {
                lstConds.Add("[表名]='" + EscapeSql(eachName) + "'");
            }
            sql = string.Format(sql, string.Join(" or ", lstConds));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // A failed query gives an empty list, which SyncEventMainTable treats as nothing to
            // sync.
            if (dt == null)
            {
                return lstSchemas;
            }

            foreach (DataRow row in dt.Rows)
            {
                var fieldSchema = FlowConfigOper.GetFieldSchemaByDataRow(row, 0);
                // Field names are de-duplicated: the first row with a given name wins, and later
                // tables' fields with the same name are dropped.
                if (!lstTemp.Contains(fieldSchema.FieldName))
                {
                    lstTemp.Add(fieldSchema.FieldName);
                    lstSchemas.Add(fieldSchema);
                }
            }
            return lstSchemas;
        }


        /// <summary>
        /// 获取已竣工图片
        /// </summary>
        /// <param name="pageSize">页码大小</param>
        /// <param name="pageNum">页数</param>
        /// <param name="state">受理状态</param>
        /// <param name="activeName">流程活动</param>
        /// <param name="bizType">接口调用受理类型</param>
        /// <param name="direction">排序</param>
        /// <param name="dateFrom">受理开始时间</param>
        /// <param name="dateTo">受理结束时间</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<ProjectInfoModel> GetCompletionFigureInfoWithPaging(int pageSize, int pageNum,
         string sortFields, string direction, string state, string activeName, string bizType, string projectInfo,
         string dateFrom, string dateTo, string userid, out int totalNum, out string statusCode,
            out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            //获取登录人姓名
            string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userid));

            List<ProjectInfoModel> results = new List<ProjectInfoModel>();

            #region sql
            // DISTINCT guards against duplicate rows that the joins to the doing-case and status
            // tables can produce. Cancelled events and rows without a work-order number are
            // excluded.
            string sql = @"select distinct t2.ID as pID,t1.*,doing.活动名称,caseJoin.是否结束 from dbo.户表报装申请 t1
                            inner join 户表报装验收表 t2 on t1.工单编号 = t2.工单编号
                            inner join 户表报装工程信息表 t3 on t1.工单编号 = t3.工单编号
                            left join FLOWDOINGCASE doing on t2.工单编号 = doing.案件编号
                            left join 工单流程状态表 caseJoin on t2.工单编号 = caseJoin.工单编号
                            where t1.事件状态!='注销' and t1.工单编号 is not null" + " and t3.竣工图负责人='" + EscapeSql(userName) + "'";
            #endregion

            #region 完工状态过滤
            // The finish-state filter is compared as text against 是否结束.
            if (!String.IsNullOrWhiteSpace(state))
            {
                sql += string.Format(" and caseJoin.是否结束 = '{0}'", EscapeSql(state));
            }
            #endregion

            #region 活动名过滤
            if (!String.IsNullOrWhiteSpace(activeName))
            {
                sql += string.Format(" and doing.活动名称 = '{0}'", EscapeSql(activeName));
            }
            #endregion

            #region 接口调用方式过滤

            if (!String.IsNullOrWhiteSpace(bizType))
            {
                sql += string.Format(" and t1.业务性质 = '{0}'", EscapeSql(bizType));
            }
            #endregion

            #region 工单编号/工程名称过滤
            // The trimmed search text is matched as a substring of the work-order number, the
            // project name or the address, with the same {0} used three times.
            if (!String.IsNullOrWhiteSpace(projectInfo))
            {
                sql += string.Format(" and (t1.工单编号 like '%{0}%' or t1.工程名称 like '%{0}%' or t1.工程地址 like '%{0}%')"
                    , EscapeSql(projectInfo.Trim()));
            }
            #endregion

            #region 时间过滤
            // The time filter applies only when both ends are given.
            if (!String.IsNullOrWhiteSpace(dateFrom) && !String.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dFrom = DateTime.Now;
                // On a failed parse TryParse sets the value to DateTime.MinValue, so the
                // DateTime.Now start value never survives.
                DateTime.TryParse(dateFrom, out dFrom);
                DateTime dTo = DateTime.Now;
                DateTime.TryParse(dateTo, out dTo);
                // Adding one day and comparing with "<" includes the whole end date. A dateTo
                // parsed as midnight of a day admits reports up to the end of that day.
                dTo = dTo.AddDays(1);
                sql += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' "
                    , dFrom.ToString(), dTo.ToString());
            }
            #endregion

            //获取总数据条数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            #region 分页
            // Paging follows the same rule and bounds as GetRefundOfDeposit, after the total has
            // been counted.
            if (pageSize > 0 && pageNum > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }
            #endregion

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in dt.Rows)
            {
                ProjectInfoModel model = new ProjectInfoModel();
                model.ID = DBTool.ToString(row["pID"]);
                model.AcceptNO = DBTool.ToString(row["受理编号"]);
                model.CaseNO = DBTool.ToString(row["工单编号"]);
                model.ProjectName = DBTool.ToString(row["工程名称"]);
                model.ProjectAddr = DBTool.ToString(row["工程地址"]);
                model.ActiveName = DBTool.ToString(row["活动名称"]);
                model.ApplyMan = DBTool.ToString(row["申报人姓名"]);
                model.BizType = DBTool.ToString(row["业务性质"]);
                // A 是否结束 of 0 (or one DBTool.ToInt reads as 0) shows as 进行中. Any other value shows
                // as 已完工.
                model.FinishState = DBTool.ToInt(row["是否结束"]) == 0 ? "进行中" : "已完工";
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.Area = DBTool.ToString(row["工程区域"]);
                model.EventCode = DBTool.ToString(row["事件编号"]);
                results.Add(model);
            }
            // The status is reset here because the count and query calls may have written to
            // errMsg.
            statusCode = "0000";
            errMsg = "";
            return results;
        }



        /// <summary>
        /// 更新挂接信息
        /// </summary>
        /// <param name="tableName">需要更新的表名</param>
        /// <param name="id">需要更新的记录id</param>
        /// <param name="data">需要更新的内容</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>更新的记录数</returns>
        public int CompletionFigureEidtDateInfo(string tableName, string id, FlowNodeMeta data, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            FlowConfigOper oper = new FlowConfigOper();

            // tableName is a comma-separated list of target tables, and each entry gets its own
            // statement.
            var dicTable = tableName.Split(',');
            if (dicTable.Length < 1)
            {
                statusCode = "4001";
                errMsg = "EX4001：数据库表名传入有误，请检查";
                return 0;
            }
            int nRet = 0;

            string lastNum = "";
            string lastPos = "";
            string caseNo = "";
            // When a field name appears more than once among the submitted values, the last one
            // wins. Fields that are missing leave their value as "".
            foreach (var tv in data.Values)
            {
                if (tv.FieldName == "竣工图编号")
                    lastNum = EscapeSql(tv.FieldValue);
                if (tv.FieldName == "竣工图")
                    lastPos = EscapeSql(tv.FieldValue);
                if (tv.FieldName == "工单编号")
                    caseNo = EscapeSql(tv.FieldValue);
            }
            //工单编号定位
            string sql = "";
            for (int i = 0; i < dicTable.Length; i++)
            {
                // The four named tables are updated in place by work-order number and insert
                // nothing when no row matches.
                if (dicTable[i] == "户表报装工程信息表")
                {
                    sql = $"update dbo.{dicTable[i]} set 竣工图编号='{lastNum}',竣工图='{lastPos}' where 工单编号='{caseNo}' ";
                }
                else if (dicTable[i] == "GIS更新工单表")
                {
                    //GIS更新工单表是单独的,无法和其他表同步
                    sql = $"select 工单编号 from GIS更新工单表 where 工程编号='{caseNo}'";
                    // GIS更新工单表 stores the case number as 工程编号. Its own 工单编号 is looked up first and
                    // used as the update key, and when no row is found the table is skipped.
                    string temp = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                    if (!string.IsNullOrWhiteSpace(temp))
                    {
                        sql = $"update GIS更新工单表 set 竣工图编号='{lastNum}',竣工图='{lastPos}' where 工单编号='{EscapeSql(temp)}'";
                    }
                    else continue;
                }
                else if (dicTable[i] == "户表报装申请")
                {
                    sql = $"update dbo.{dicTable[i]} set 竣工图编号='{lastNum}',竣工图='{lastPos}' where 工单编号='{caseNo}' ";
                }
                else if (dicTable[i] == "管道自建立项事件")
                {
                    sql = $"update dbo.{dicTable[i]} set 竣工图编号='{lastNum}',竣工图='{lastPos}' where 工单编号='{caseNo}' ";
                }
                else if (dicTable[i] == "管道招标立项事件")
                {
                    sql = $"update dbo.{dicTable[i]} set 竣工图编号='{lastNum}',竣工图='{lastPos}' where 工单编号='{caseNo}' ";
                }
                else
                {
                    // Any other table gets a MERGE: it updates the drawing fields where the
                    // work-order number exists and otherwise inserts a new row with those three
                    // columns. Only this branch quotes the table name through QuoteIdentifier.
                    sql = $@"merge into dbo.{QuoteIdentifier(dicTable[i])} t
                            using (select '{caseNo}' as 工单编号,'{lastNum}' as 竣工图编号,'{lastPos}' as 竣工图) s on s.工单编号 = t.工单编号
                            when matched then
                                update set t.竣工图编号='{lastNum}',t.竣工图='{lastPos}'
                            when not matched then
                                insert (工单编号,竣工图编号,竣工图) values ('{caseNo}','{lastNum}','{lastPos}');";
                }

                // The affected-row counts of all tables are added together, so a MERGE that
                // inserts still adds to the total.
                nRet = nRet + DatabaseHelper.Instance.ExecuteNonQuery(sql);

                
            }
            return nRet;
        }


        #region 立户信息错乱查看

        /// <summary>
        /// 获取水表错乱用户表个数
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<UserInfoModel> GetUserTableData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<UserInfoModel> results = new List<UserInfoModel>();
            // FOR XML PATH('') joins every mixed-up account file code into one string with a
            // trailing comma after each code, such as "A,B,".
            string strSql = $"select 错乱用户档案编号 + ',' from 立户信息错乱事件 for xml path('')";
            string fileCodeStr = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, ref errMsg));
            // With no mixed-up records at all, the method returns null rather than an empty list.
            if (string.IsNullOrWhiteSpace(fileCodeStr))
            {
                return null;
            }
            // The trailing comma is trimmed, the string is split, and each code is escaped and
            // quoted: "A,B," becomes 'A','B' inside the IN list. Matches are also limited to the
            // given work order.
            strSql = $"select * from 户表报装用户水表表 where 档案编号 in ({string.Join(",", fileCodeStr.Trim(',').Split(',').Select(fileCode => $"'{EscapeSql(fileCode)}'"))}) and 工单编号 = '{EscapeSql(caseNo)}'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "获取用户水表错乱纠正信息错误";
                return results;
            }
            foreach (DataRow row in dt.Rows)
            {
                UserInfoModel model = new UserInfoModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.CID = DBTool.ToString(row["CID"]);
                model.CaseNO = DBTool.ToString(row["工单编号"]);
                model.FileCode = DBTool.ToString(row["档案编号"]);
                model.UserName = DBTool.ToString(row["用户名称"]);
                model.IdentityCode = DBTool.ToString(row["用户身份证号"]);
                model.Addr = DBTool.ToString(row["用户地址"]);
                model.Tel = DBTool.ToString(row["用户固定电话"]);
                model.Phone = DBTool.ToString(row["用户移动电话"]);
                model.MeterReadType = DBTool.ToString(row["抄表类型"]);
                model.UseWaterType = DBTool.ToString(row["用水性质"]);
                model.MeterDN = DBTool.ToString(row["安装水表口径"]);
                model.ApplyUseWater = DBTool.ToString(row["申请用水量"]);
                model.BankCode = DBTool.ToString(row["开户行编号"]);
                model.BankAccount = DBTool.ToString(row["银行账号"]);
                model.AccountName = DBTool.ToString(row["银行开户名"]);
                model.checkState = DBTool.ToString(row["审核状态"]);
                model.watermeterNo = DBTool.ToString(row["表身号"]);
                model.waterType = DBTool.ToString(row["表身号"]);
                model.x = DBTool.ToString(row["横坐标"]);
                model.y = DBTool.ToString(row["纵坐标"]);
                results.Add(model);
            }
            return results;
        }

        #endregion

        #region 详情页历史环节查看

        /// <summary>
        /// 获取资金挂起信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HistoryProcedureModel> GetDepositTableData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HistoryProcedureModel> results = new List<HistoryProcedureModel>();
            // The deposit records are joined to the case log by 案件记录, with user, node, role and
            // group names added. The groups.类型=1 condition in WHERE drops rows with no matching
            // group.
            string strSql = $@"select t1.*,users.名称,node.节点名称,t2.承办时间,groups.名称 as 单位名称 from dbo.FLOW_DEPOIST t1
                                            join dbo.LANDFLOWGLOB t2 on t1.案件记录 = t2.ID0
                                            left join dbo.FLOW_USERS users on t1.沉淀人 = users.用户ID
                                            left join dbo.FLOWNODE node on node.活动ID = t2.活动ID
                                            left join dbo.FLOW_USER_ROLE role on role.用户ID=users.用户ID
                                            left join dbo.FLOW_GROUPS groups on groups.机构ID=role.机构ID
                                            where t2.案件编号 = '{EscapeSql(caseNo)}' and groups.类型=1 ";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "获取挂起信息失败";
                return results;
            }
            foreach (DataRow row in dt.Rows)
            {
                HistoryProcedureModel model = new HistoryProcedureModel();
                // CaseNo is filled from the 案件记录 link column, not from a case number.
                model.CaseNo = DBTool.ToString(row["案件记录"]);
                model.OperTime = DBTool.ToDateString(row["沉淀时间"]);
                model.OperOpinion = DBTool.ToString(row["沉淀意见"]);
                model.OperMan = DBTool.ToString(row["名称"]);
                model.NodeName = DBTool.ToString(row["节点名称"]);
                model.DealTime = DBTool.ToDateString(row["承办时间"]);
                model.Depart = DBTool.ToString(row["单位名称"]);
                results.Add(model);
            }
            return results;
        }

        /// <summary>
        /// 获取注销信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HistoryProcedureModel> GetCancelTableData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HistoryProcedureModel> results = new List<HistoryProcedureModel>();

            // Only history rows whose 移交方向 equals -3 are read for this work order.
            string strSql = $@"SELECT * FROM [dbo].[工单历史操作记录表] 
                                    where 工单编号 = '{EscapeSql(caseNo)}' and 移交方向 = -3 ";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "获取注销信息失败";
                return results;
            }
            foreach (DataRow row in dt.Rows)
            {
                HistoryProcedureModel model = new HistoryProcedureModel();
                model.CaseNo = DBTool.ToString(row["工单编号"]);
                model.OperTime = DBTool.ToDateString(row["操作时间"]);
                model.OperOpinion = DBTool.ToString(row["描述"]);
                model.OperMan = DBTool.ToString(row["操作人名称"]);
                model.NodeName = DBTool.ToString(row["节点名称"]);
                model.Depart = DBTool.ToString(row["操作人部门"]);
                results.Add(model);
            }
            return results;
        }

        /// <summary>
        /// 获取返工信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ReworkModel> GetReworkTableData(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ReworkModel> results = new List<ReworkModel>();

            // The inner query groups FLOWDOINGCASE by case and activity, and STUFF with FOR XML
            // PATH builds a comma-separated handler list per group. STUFF removes the leading
            // comma, so handlers X and Y give "X,Y".
            string strSql = $@"select * from 返工事件 t left join (
            select 案件编号,活动名称,
            stuff((select ','+承办人 from  FLOWDOINGCASE  
            where t1.案件编号=案件编号 and t1.活动名称 = 活动名称 
            for xml path('')),1,1,'') as 所有承办人   
            from FLOWDOINGCASE t1 group by t1.案件编号,t1.活动名称) t2 
            on t.工单编号 = t2.案件编号 where t.户表工程编号 = '{EscapeSql(caseNo)}'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "获取返工信息失败";
                return results;
            }
            foreach (DataRow row in dt.Rows)
            {
                ReworkModel model = new ReworkModel();
                model.caseNo = DBTool.ToString(row["工单编号"]);
                model.caseState = DBTool.ToString(row["事件状态"]);
                // The current node is the activity name from the grouped doing-case rows, and it
                // is empty when the rework event has no doing case.
                model.currentNode = DBTool.ToString(row["活动名称"]);
                model.Reportr = DBTool.ToString(row["上报人名称"]);
                model.ReportTime = DBTool.ToString(row["上报时间"]);
                model.Reason = DBTool.ToString(row["发起返工原因"]);
                results.Add(model);
            }
            return results;
        }
        #endregion
    }
}
