/*======================================================================
* 文件名：FeedbackOper.cs
* 说明：（1）设备养护业务登记表机制（设备录入机制）的反馈表字段同步处理
*		（2）在反馈HTML的动作函数调用
======================================================================*/
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using CityWorkFlow;
using CityWorkFlow.Module;

namespace TelnoDex.DAL.Xa
{
    /// <summary>
    /// 编码、登记业务的反馈数据处理
    /// </summary>
    class FeedbackOper
    {
        /// <summary>
        /// Business name that decides which business-specific updates below apply, e.g. 调压器养护 or
        /// 工商户抄表.
        /// </summary>
        private string bizName;
        private string accountTable;
        private string deviceID;    //编号、登记业务的台账ID
        private string taskTable;
        private string taskNO;
        private string fbTable;
        /// <summary>
        /// ID of the feedback record; idText converts it to an integer before each query.
        /// </summary>
        private string fbID;
        private string errMsg;      //消息变量，本类所有函数共享使用
        private string sql;         //在本类所有函数共享使用
        private string err;         //消息变量，本类所有函数共享使用	

        /// <summary>
        /// args must hold at least six values in this order: ledger table, device ID, task table,
        /// task number, feedback table, feedback ID; fewer throws IndexOutOfRangeException.
        /// </summary>
        public FeedbackOper(string bizName, string[] args)
        {
            this.bizName = bizName;
            this.accountTable = args[0];
            this.deviceID = args[1];
            this.taskTable = args[2];
            this.taskNO = args[3];
            this.fbTable = args[4];
            this.fbID = args[5];
        }

        private static string escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses and re-prints the value as a plain integer, so only digits reach the SQL text;
        /// "007" becomes "7", and null or non-numeric input throws, which the callers' catch blocks
        /// take.
        /// </summary>
        private static string idText(string value)
        {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 根据机制信息-数据表字段同步配置表中的字段配置信息进行更新反馈表和任务计划表
        /// </summary>
        public bool syncTableTaskField()
        {
            try
            {
                string errMsg = "";
                // Sync rules come from the table-field configuration of the feedback table; with
                // none, the method returns false and changes nothing.
                DataTable config = ToolMethod.DTTableFieldConfigQuery(fbTable,"");
                if (config == null || config.Rows.Count == 0) return false;  //没有配置则不处理

                List<FieldSchema> fields = new List<FieldSchema>();
                foreach (DataRow row in config.Rows)
                {
                    FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(row);
                    fields.Add(fs);
                }

                // Loads the whole feedback record; each column of its first row becomes a
                // name/value pair in node, from which GetFeedbackUpdateSql takes values.
                string sql = string.Format("select * from {0} where ID = {1}", fbTable, idText(fbID));
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (!(dt != null && dt.Rows != null) || dt.Rows.Count < 1) return false; ;

                FlowNodeMeta node = new FlowNodeMeta();
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    node.Values.Add(new TableValue(dt.Columns[i].ColumnName, dt.Rows[0][i].ToString()));
                }


                List<FieldSchema> lstSyncToFY = new List<FieldSchema>();
                for (int i = 0; i < fields.Count; i++)
                {
                    FieldSchema fs = fields[i];
                    // IsSync 1 or 3 selects fields written to the ledger-table row identified by
                    // deviceID; 2 or 3 selects fields written to the task row; 3 lands in both
                    // lists.
                    if (fs.IsSync == 1 || fs.IsSync == 3) //反馈
                    {
                        lstSyncToFY.Add(fs);
                    }
                }

                if (lstSyncToFY.Count > 0)
                { //同步到反馈表
                    try
                    {
                        string update_FY = FlowConfigOper.GetFeedbackUpdateSql(lstSyncToFY, idText(deviceID), accountTable, node);
                        DatabaseHelper.Instance.ExecuteNonQuery(update_FY, out errMsg);
                    }
                    catch (Exception e)
                    {
                         
                    }
                }



                List<FieldSchema> lstSyncToBT = new List<FieldSchema>();
                for (int i = 0; i < fields.Count; i++)
                {
                    FieldSchema fs = fields[i];
                    if (fs.IsSync == 2 || fs.IsSync == 3) //台账
                    {
                        lstSyncToBT.Add(fs);
                    }
                }
                if (lstSyncToBT.Count > 0)
                { //同步到台账表
                    // The task row is matched by 任务编号 rather than by ID.
                    string update_BT = FlowConfigOper.GetFeedbackUpdateSql(lstSyncToBT, "任务编号", taskNO, taskTable, node);
                    try
                    {
                        DatabaseHelper.Instance.ExecuteNonQuery(update_BT, out errMsg);
                    }
                    catch (Exception e)
                    {
                        
                    }
                }

                // true means the configuration and record were found; a failed update statement
                // does not change the result.
                return true;
            }
            catch (Exception ex1)
            {
                return false;
            }
        }


        /// <summary>
        /// 在设备养护业务登记系统中（编码登记业务），待反馈环节）反馈完成时，用反馈表中相应记录的ID号更新设备台账表相应记录的“到期后本期反馈ID”。
        /// 该函数在燃气的HTML反馈界面登记按钮的函数内调用。
        /// </summary>
        /// <returns>成功返回""，否则返回错误信息</returns>
        public string UpdateYHDeviceFBID()
        {
            try
            {
                // Without a feedback table nothing is synced and the message is returned;
                // otherwise "" is returned even if a step fails.
                if (string.IsNullOrEmpty(fbTable))
                {
                    errMsg = "没有找到反馈表";
                    return errMsg;
                }
                // The steps run in this order and each catches its own errors, so one failing step
                // does not stop the rest.
                syncTableTaskField();           //根据数据表字段同步表中的字段配置信息进行更新反馈表和任务计划表

                updatePressValue();             //把有些反馈值同步到台账表，调压器养护需求
                fb2task();                      //把有些反馈值同步到任务表，各类	

                UpdateLastMeterNum();           //上期表底数；工商户抄表业务
                UpdateYYType();                 //同步养护类型到台账表和任务表
                UpdateFeedbackState();          //在反馈的时候同步审核状态
            }
            catch (Exception ex)
            {
            }
            return "";
        }

        //把反馈中的4个压力值同步到台账中，仅仅针对调压器
        private void updatePressValue()
        {
            // Only the 调压器养护 business copies pressures; other businesses skip this step.
            if (bizName == "调压器养护")
            {
                try
                {
                    sql = "SELECT 运行压力,关闭压力,切断压力,放散压力 FROM " + fbTable + " WHERE ID=" + idText(fbID);
                    // Rows[0] throws when the feedback record is missing; the catch below then
                    // leaves the ledger unchanged.
                    DataRow dr = DatabaseHelper.Instance.ExecuteDataTable(sql, out err).Rows[0];
                    sql = "UPDATE " + accountTable + " SET ";
                    foreach (DataColumn col in dr.Table.Columns)
                    {
                        string colName = col.ColumnName;
                        // NULL pressures are skipped so they do not overwrite values already on
                        // the ledger row.
                        if (dr[colName] == DBNull.Value) continue;
                        sql += colName + "='" + escape(Convert.ToString(dr[colName])) + "',";
                    }
                    // If all four values are NULL the SET list is empty and no update runs; with
                    // only 运行压力 set the statement is "UPDATE … SET 运行压力='x' WHERE ID = n".
                    if (!sql.EndsWith(","))    //没有列时
                        return;
                    sql = sql.TrimEnd(',') + " WHERE ID = " + idText(deviceID);
                    DatabaseHelper.Instance.ExecuteNonQuery(sql, out err);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 把反馈中的某些字段（到场时间、备注）同步到任务表中
        /// </summary>
        private void fb2task()
        {
            try
            {
                // Each field is copied only when both tables have the column and the feedback
                // value is non-empty; the inner try keeps one field's failure from skipping the
                // other.
                foreach (string f in new string[] { "到场时间", "备注" })
                {
                    try
                    {
                        if (!DatabaseHelper.Instance.ExistColumn(fbTable, f, out err)) continue;
                        if (!DatabaseHelper.Instance.ExistColumn(taskTable, f, out err)) continue;

                        sql = "SELECT " + f + " FROM " + fbTable + " WHERE ID=" + idText(fbID);
                        string value = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
                        if (string.IsNullOrEmpty(value)) continue;

                        sql = "UPDATE " + taskTable + " SET " + f + "='" + escape(value) + "' WHERE 任务编号='" + escape(taskNO) + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sql, out err);
                    }
                    catch
                    {
                    }
                }

            }
            catch
            {
            }
        }

        private void UpdateLastMeterNum()
        {
            try
            {
                // Only 工商户抄表 copies the feedback's 表底数 into the ledger's 上期表底数.
                if (bizName != "工商户抄表")
                    return;
                sql = "SELECT 表底数 FROM " + fbTable + " WHERE ID=" + idText(fbID);
                string value = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
                if (string.IsNullOrEmpty(value))
                    return;
                sql = "UPDATE " + accountTable + " SET 上期表底数='" + escape(value) + "' WHERE ID=" + idText(deviceID);
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out err);
            }
            catch
            {
            }
        }

        private void UpdateYYType()
        {
            try
            {
                // Applies to every business whose name ends in 养护: the feedback's 养护类型 goes to the
                // ledger's 上次养护类型 when both columns exist.
                if (bizName.EndsWith("养护") && DatabaseHelper.Instance.ExistColumn(accountTable, "上次养护类型", out err) && DatabaseHelper.Instance.ExistColumn(fbTable, "养护类型", out err))
                {
                    sql = "SELECT 养护类型 FROM " + fbTable + " WHERE ID=" + idText(fbID); 
                    string value = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
                    if (!string.IsNullOrEmpty(value))
                    {
                        sql = "UPDATE " + accountTable + " SET 上次养护类型='" + escape(value) + "' WHERE ID=" + idText(deviceID);
                        DatabaseHelper.Instance.ExecuteNonQuery(sql, out err);
                    }
                }

                // Independently of the ledger step, the same value goes to the task's 实际保养类型 when
                // that column exists.
                if (bizName.EndsWith("养护") && DatabaseHelper.Instance.ExistColumn(taskTable, "实际保养类型", out err) && DatabaseHelper.Instance.ExistColumn(fbTable, "养护类型", out err))
                {
                    sql = "SELECT 养护类型 FROM " + fbTable + " WHERE ID=" + idText(fbID); 
                    string value = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
                    if (!string.IsNullOrEmpty(value))
                    {
                        sql = "UPDATE " + taskTable + " SET 实际保养类型='" + escape(value) + "' WHERE 任务编号='" + escape(taskNO) + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sql, out err);
                    }
                }
            }
            catch
            {
            }
        }

        private void UpdateFeedbackState()
        {
            try
            {
                // With 任务完成需确认 = "1" every finished task is marked 待确认; otherwise 临时任务完成需确认 = "1"
                // marks only tasks whose 计划类型 is 临时.
                string dataValue = WorkFlowSupport.getDataDictValue("任务完成需确认");
                if (dataValue == "1")
                {
                    sql = "UPDATE {0} SET 审核状态='待确认' WHERE 任务编号='{1}'";
                    DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, taskTable, escape(taskNO)));
                }
                else
                {
                    dataValue = WorkFlowSupport.getDataDictValue("临时任务完成需确认");
                    if (dataValue == "1")
                    {
                        sql = "UPDATE {0} SET 审核状态='待确认' WHERE 任务编号='{1}' AND 计划类型='临时'";
                        DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, taskTable, escape(taskNO)));
                    }
                }
            }
            catch
            {
            }
        }
    }
}
